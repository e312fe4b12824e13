/*
 * On scene start, closes task 8 and opens task 9 in the player's diary, then destroys its own
 * object.
 */
using UnityEngine;

public class lab_05_start_task : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		player.GetComponent<PlayerDiary>().DisableTask(8);
		player.GetComponent<PlayerDiary>().EnableTask(9);
		Destroy (this.gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
