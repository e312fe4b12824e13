/*
 * When the assigned zombie dies, clears locked on the lab_door attached to this same object.
 */
using UnityEngine;

public class lab03_hulk_kill_door_unlock : MonoBehaviour 
{

	public ZombieController zombie;
	// Use this for initialization
	void Start () 
	{
		zombie.OnDeath+= Zombie_OnDeath;
	}

	void Zombie_OnDeath ()
	{
		GetComponent<lab_door>().locked = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
