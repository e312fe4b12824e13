/*
 * Spawn point that creates one copy of the zombie prefab at its own position once the player is
 * within distance, then destroys itself so it spawns only once.
 */
using UnityEngine;

public class zombie_instantiate : MonoBehaviour {
	public GameObject zombie;
	private GameObject player;
	public float distance = 20;
	// Use this for initialization
	void Start () {
		player = GameObject.FindGameObjectWithTag ("Player");
	}
	
	// Update is called once per frame
	void Update () {
		if (Vector3.Distance (transform.position, player.transform.position) <= distance)
		{
			Instantiate (zombie, transform.position, Quaternion.identity);
			Destroy (gameObject);
		}
	}
}
