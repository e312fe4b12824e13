/*
 * Places the object tagged Player at this point's position and rotation; if no such object exists,
 * it spawns playerPrefab here instead.
 */
using UnityEngine;

public class PlayerStart : MonoBehaviour {
	public GameObject playerPrefab;
	void Awake(){
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		if(player != null) {
			player.transform.position = transform.position;
			player.transform.rotation = transform.rotation;
			// Для "продолжить игру"
			if(player.GetComponent<weapon_controller>().currentModel == null)
				player.GetComponent<weapon_controller>().switchWeapon(null);

		} else {
			Instantiate(playerPrefab, transform.position, transform.rotation);
		}
	}
}
