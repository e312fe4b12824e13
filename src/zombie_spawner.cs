/*
 * Spawns zombie prefabs at every object tagged "SpawnPoint" on a fixed countdown, as long as fewer
 * objects tagged "Zombie" exist than maxZombieCount. Spawn points and the player are looked up
 * once in Start, so points added later are not used.
 */
using UnityEngine;
using System;

public class zombie_spawner : MonoBehaviour {

	[SerializeField]
	public GameObject[] zombies;
	private GameObject[] spawnPoints;
	private GameObject player;
	
	public int maxZombieCount = 7;
	
	public float spawnSpeed; 
	private float _spawnSpeed;
	
	public bool runAtStart = true;
	
	public bool distanceSensitive;
	public float minDistance = 20.0f;
	
	void Start () {
		_spawnSpeed = spawnSpeed;
		player = GameObject.FindGameObjectWithTag("Player");
		spawnPoints = GameObject.FindGameObjectsWithTag("SpawnPoint");
	}
	
	/*Checking the distance between spawner and player and then spawn zombie*/
	void FixedUpdate () {
		// Counts down 0.1 per fixed step. Example: spawnSpeed 5 lasts 50 steps, one second at
		// Unity's default 0.02 s step.
		if(_spawnSpeed > 0) {
			_spawnSpeed -= 0.1f;
		} else {
			// The zombie count is checked once per wave and then every eligible point spawns. A
			// wave can therefore go over maxZombieCount by up to the number of spawn points.
			if(GameObject.FindGameObjectsWithTag("Zombie").Length < maxZombieCount) {
				foreach(GameObject spawn in spawnPoints)
				{
					if(distanceSensitive) {
						if(Vector3.Distance(spawn.transform.position, player.transform.position) >= minDistance) {
							Spawn(spawn);
						}
					} else {
						Spawn(spawn);
					}
				}
			}
			_spawnSpeed = spawnSpeed;
		}
	}
	
	public void Spawn(GameObject spawnPoint) {
		int rand = UnityEngine.Random.Range(0, zombies.Length);
		GameObject prefab = zombies[rand];
		GameObject zombie = (GameObject)Instantiate(prefab, spawnPoint.transform.position, Quaternion.identity);
		
		// A distance this large means spawned zombies always chase the player. runAtStart also
		// forces the running animations.
		zombie.GetComponent<ZombieController>().findDistance = int.MaxValue;
		if(runAtStart) {
			zombie.GetComponent<ZombieController>().onlyRun = true;
		}
	}
	
}
