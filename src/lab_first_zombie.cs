/*
 * Subscribes to the zombie's OnDeath in Start. On death it destroys the assigned collider object
 * and moves the player's diary from task 2 to task 3.
 */
using UnityEngine;

public class lab_first_zombie : MonoBehaviour 
{
	public ZombieController zombie;
	public GameObject collider;
	// Use this for initialization
	void Start () 
	{
		zombie.OnDeath+= Zombie_OnDeath;
	}

	void Zombie_OnDeath ()
	{
		Destroy(collider);
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		player.GetComponent<PlayerDiary>().DisableTask(2);
		player.GetComponent<PlayerDiary>().EnableTask(3);
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
