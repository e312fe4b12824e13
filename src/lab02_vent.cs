/*
 * Triggered as an Action, fires the Move trigger on the assigned Animator, turns off the
 * highlighter, plays its clip and destroys itself, so it runs once.
 */
using UnityEngine;

public class lab02_vent : Action 
{

	public Animator animator;
	public AudioClip sound;
	public Hightlighter highrlighter;
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public override void onTrigger ()
	{
		animator.SetTrigger("Move");
		highrlighter.Deactivate();
		AudioSource.PlayClipAtPoint(sound, transform.position);
		Destroy(gameObject);
	}
}
