/*
 * On scene start, finds the player by tag, closes diary task 3, adds event 2, opens task 4 and
 * destroys itself.
 */
using UnityEngine;

public class lab02_start_task : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
	{
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		player.GetComponent<PlayerDiary>().DisableTask(3);
		player.GetComponent<PlayerDiary>().EnableEvent(2);
		player.GetComponent<PlayerDiary>().EnableTask(4);
		Destroy(gameObject);
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
