/*
 * On scene start, closes diary task 5 and opens task 6 on the Player-tagged object, then destroys
 * itself.
 */
using UnityEngine;

public class lab04_start_task : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
	{
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		player.GetComponent<PlayerDiary>().DisableTask(5);
		player.GetComponent<PlayerDiary>().EnableTask(6);
		Destroy(gameObject);
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
