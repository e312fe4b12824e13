/*
 * Triggered as an Action, unlocks the assigned door, plays its clip and turns off the highlighter.
 * The object is not destroyed, so later triggers repeat this.
 */
using UnityEngine;

public class lab02_comp : Action 
{

	public Hightlighter hg;
	public lab_door door;
	public AudioClip sound;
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
		door.locked = false;
		AudioSource.PlayClipAtPoint(sound, transform.position);
		hg.Deactivate();
	}
}
