/*
 * Triggered as an Action, turns off the highlighter, plays its clip and the door's own
 * AudioSource, and fires Open on the door's Animator. It then alarms zombies through the door's
 * lab_door and destroys that component, so the door can no longer be toggled.
 */
using UnityEngine;

public class lab03_big_door : Action 
{

	public AudioClip sound;
	public GameObject door;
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
		hg.Deactivate();
		AudioSource.PlayClipAtPoint(sound, transform.position);
		door.GetComponent<AudioSource>().Play();
		door.GetComponent<Animator>().SetTrigger("Open");
		door.GetComponent<lab_door>().ZombieWakeUp();
		Destroy(door.GetComponent<lab_door>());
	}
}
