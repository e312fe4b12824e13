/*
 * A door to lab_05 that opens only while unlockByKey is set and the player holds an item whose
 * name matches key. On success it plays Open, removes that item from the inventory and shows a
 * loading box, and the box's first GUI pass starts the level load.
 */
using UnityEngine;

public class lab_04_02_lab_05 : Action {
	
	public AudioClip Open;
	public AudioClip Close;
	public Item key;
	public GUISkin skin;
	private bool draw_loading;
	private bool load_level;
	public bool unlockByKey = true;
	
	
	void OnGUI() {
		if (draw_loading){
			GUI.skin = skin;
			GUI.depth = -999999;
			
			if (load_level) {
				load_level = false;
				GameBase.LoadLevel("lab_05");
			}
			
			GUI.Box(new Rect(0, 0, Screen.width, Screen.height), Strings.loading);
		}
	}
	
	public override void onTrigger() {
		// With unlockByKey false the inventory is never checked and the door always plays Close.
		if (unlockByKey) {
			Item current_key = GameObject.FindGameObjectWithTag("Player").GetComponent<Inventory>().findItem(key.item_name);
			if (current_key != null) {
				Camera.main.GetComponent<AudioSource>().clip = Open;
				Camera.main.GetComponent<AudioSource>().Play();
				draw_loading = true;
				load_level = true;
				GameObject.FindGameObjectWithTag("Player").GetComponent<Inventory>().destroyItem(current_key);
			} else {
				Camera.main.GetComponent<AudioSource>().clip = Close;
				Camera.main.GetComponent<AudioSource>().Play();
			}
		} else {
			Camera.main.GetComponent<AudioSource>().clip = Close;
			Camera.main.GetComponent<AudioSource>().Play();
		}
	}
}
