/*
 * When triggered, plays bunkerClose on the main camera's source and shows a full-screen loading
 * box. The first GUI pass after that loads island_02; no inventory check is made.
 */
using UnityEngine;

public class lab_05_island_02 : Action {
	
	public AudioClip bunkerClose;
	public GUISkin skin;
	private bool draw_loading;
	private bool load_level;
	
	void OnGUI() {
		if (draw_loading){
			GUI.skin = skin;
			GUI.depth = -999999;
			
			if (load_level) {
				load_level = false;
				GameBase.LoadLevel("island_02");
			}
			
			GUI.Box(new Rect(0, 0, Screen.width, Screen.height), Strings.loading);
		}
	}
	
	public override void onTrigger() {
		Camera.main.GetComponent<AudioSource>().clip = bunkerClose;
		Camera.main.GetComponent<AudioSource>().Play();
		draw_loading = true;
		load_level = true;
	}
}
