/*
 * When triggered, plays a sound at its own position, lets the linked door open by key, calls
 * Deactivate on hg, and moves the player's diary from task 7 to event 5 and task 8. It then
 * destroys its own object.
 */
using UnityEngine;

public class lab04_02_sos : Action {
	
	public lab_04_02_lab_05 door;
	public AudioClip sound;
	public Hightlighter hg;
	
	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}
	
	public override void onTrigger() {
		AudioSource.PlayClipAtPoint(sound, transform.position);
		door.unlockByKey = true;
		hg.Deactivate();
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		player.GetComponent<PlayerDiary>().DisableTask(7);
		player.GetComponent<PlayerDiary>().EnableEvent(5);
		player.GetComponent<PlayerDiary>().EnableTask(8);
		Destroy(this.gameObject);
	}
}
