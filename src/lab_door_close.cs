/*
 * When the player first enters this trigger, calls CloseAndLock on the assigned door and destroys
 * the trigger.
 */
using UnityEngine;

public class lab_door_close : MonoBehaviour 
{

	public lab_door door;
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}



	void OnTriggerEnter(Collider c)
	{
		if(c.tag == "Player")
		{
			door.CloseAndLock();
			Destroy(gameObject);
		}
	}
}
