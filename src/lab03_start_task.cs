/*
 * On scene start, finds the player by tag, closes diary task 4, adds event 3, opens task 5 and
 * destroys itself.
 */
using UnityEngine;

public class lab03_start_task : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
	{
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		player.GetComponent<PlayerDiary>().DisableTask(4);
		player.GetComponent<PlayerDiary>().EnableEvent(3);
		player.GetComponent<PlayerDiary>().EnableTask(5);
		Destroy(gameObject);
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
