/*
 * A door that zombies break. Each ApplyDamage blow takes damage off its health; at zero it breaks
 * open: opened becomes true and a Rigidbody on it, if any, turns non-kinematic and gets the push.
 */
using UnityEngine;

public class BasicDoor : MonoBehaviour {
	public int health = 100;
	public bool opened = false;

	public void ApplyDamage(int damage, Vector3 force) {
		if (opened) {
			return;
		}
		health -= damage;
		if (health <= 0) {
			opened = true;
			Rigidbody body = GetComponent<Rigidbody>();
			if (body != null) {
				body.isKinematic = false;
				body.AddForce(force);
			}
		}
	}
}
