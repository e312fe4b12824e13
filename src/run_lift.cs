/*
 * Triggered as an Action, sets the lift Animator's Play bool, activates the blocker object, turns
 * off the highlighter and destroys itself, so the lift starts only once.
 */
using UnityEngine;

public class run_lift : Action 
{

	public GameObject lift;
	public GameObject blocker;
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
		lift.GetComponent<Animator>().SetBool("Play", true);
		blocker.SetActive(true);
		hg.Deactivate();
		Destroy(gameObject);
	}
}
