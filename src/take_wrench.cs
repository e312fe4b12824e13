/*
 * Ties a lab_door to the wrench on this object. The wrench's OnActivate clears the door's locked
 * flag and OnDeactivate sets it, but only while the door has a key assigned. The first OnTake
 * shows the pressTab hint once, guarded by show.
 */
using UnityEngine;

public class take_wrench : MonoBehaviour 
{

	public GameObject door;

	bool show = true;
	// Use this for initialization
	void Start () 
	{
		GetComponent<wrench>().OnTake += Take_wrench_OnTake;
		GetComponent<wrench>().OnActivate += Take_wrench_OnActivate;
		GetComponent<wrench>().OnDeactivate += Take_wrench_OnDeactivate;
	}

	void Take_wrench_OnDeactivate ()
	{
		if(door.GetComponent<lab_door>().key != null)
		{
			door.GetComponent<lab_door>().locked = true;
		}
	}

	void Take_wrench_OnActivate ()
	{
		if(door.GetComponent<lab_door>().key != null)
		{
			door.GetComponent<lab_door>().locked = false;
		}
	}

	void Take_wrench_OnTake ()
	{
		if(show)
		{
			GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>().ShowHint(Strings.pressTab, 250);
			show = false;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
