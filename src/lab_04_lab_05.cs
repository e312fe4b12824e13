/*
 * A door that, when triggered, searches the player's inventory for an item named like key. If it
 * finds one, it plays Open and starts a full-screen loading box that loads lab_04_02. If not, it
 * plays Close.
 */
using UnityEngine;

public class lab_04_lab_05 : Action {
	
	public AudioClip Open;
	public AudioClip Close;
	public Item key;
	
	public GUISkin skin;
	private bool draw_loading;
	private bool load_level;
	
	void OnGUI() {
		if (draw_loading){
			GUI.skin = skin;
			GUI.depth = -999999;
			
			// load_level is cleared before the load call, so the level is requested only once
			// while the box keeps drawing on every GUI pass.
			if (load_level) {
				load_level = false;
				GameBase.LoadLevel("lab_04_02");
			}
			
			GUI.Box(new Rect(0, 0, Screen.width, Screen.height), Strings.loading);
		}
	}
	
	public override void onTrigger() {
		Item current_key = GameObject.FindGameObjectWithTag("Player").GetComponent<Inventory>().findItem(key.item_name);
		if (current_key != null) {
			Camera.main.GetComponent<AudioSource>().clip = Open;
			Camera.main.GetComponent<AudioSource>().Play();
			draw_loading = true;
			load_level = true;
		} else {
			Camera.main.GetComponent<AudioSource>().clip = Close;
			Camera.main.GetComponent<AudioSource>().Play();
		}
	}
}
