/*
 * When an object tagged Player enters this trigger, activates block and destroys this trigger
 * object, so it happens once.
 */
using UnityEngine;

public class lab_05_enable_block : MonoBehaviour {
	
	public GameObject block;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnTriggerEnter(Collider c) {
		if (c.tag == "Player") {
			block.SetActive(true);
			Destroy(this.gameObject);
		}
	}
}
