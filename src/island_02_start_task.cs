/*
 * On scene start, finds the Player-tagged object, closes diary task 9, opens task 10 and destroys
 * itself. A player must exist when Start runs.
 */
using UnityEngine;

public class island_02_start_task : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
	{
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		player.GetComponent<PlayerDiary>().DisableTask(9);
		player.GetComponent<PlayerDiary>().EnableTask(10);
		Destroy(gameObject);
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
