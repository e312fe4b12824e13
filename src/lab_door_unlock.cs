/*
 * Triggered as an Action, plays its clip, clears the assigned door's locked flag, turns off the
 * highlighter and destroys itself, so it works only once.
 */
using UnityEngine;

public class lab_door_unlock : Action 
{
	public lab_door door;
	public AudioClip sound;
	public Hightlighter hg;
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
		AudioSource.PlayClipAtPoint(sound, transform.position);
		door.locked = false;
		hg.Deactivate();
		Destroy(gameObject);
	}
}
