/*
 * Loads lab_04 like the other level exits: onTrigger plays the closing clip on the main camera and
 * sets both flags. OnGUI then starts the load once and covers the screen with the loading text.
 */
using UnityEngine;

public class lab03_lab04 : Action 
{

	public AudioClip bunkerClose;
	public GUISkin skin;
	bool draw_loading = false;
	bool load_level;

	void OnGUI()
	{
		if(draw_loading)
		{
			GUI.skin = skin;
			GUI.depth = -999999;
			if(load_level)
			{
				load_level = false;
				GameBase.LoadLevel("lab_04");
			}
			GUI.Box(new Rect(0, 0, Screen.width, Screen.height), Strings.loading);
		}
 	}

	public override void onTrigger ()
	{
		Camera.main.GetComponent<AudioSource>().clip = bunkerClose;
		Camera.main.GetComponent<AudioSource>().Play();
		draw_loading = true;
		load_level = true;
	}
}
