/*
 * On scene start, moves the player's diary on from task 6 to event 4 and task 7, then destroys its
 * own object so this runs once.
 */
using UnityEngine;

public class lab_04_04_start_task : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		player.GetComponent<PlayerDiary>().DisableTask(6);
		player.GetComponent<PlayerDiary>().EnableEvent(4);
		player.GetComponent<PlayerDiary>().EnableTask(7);
		Destroy (this.gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
