/*
 * Works like bunker_open, but goes to lab_02 and has no highlighter. onTrigger plays the closing
 * clip on the main camera and sets both flags. OnGUI then starts the load once and draws the
 * loading box over everything.
 */
using UnityEngine;

public class lab_01_lab_02 : Action 
{

	public AudioClip bunkerClose;
	public GUISkin skin;
	bool draw_loading = false;
	bool load_level;
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	void OnGUI()
	{
		if(draw_loading)
		{
			GUI.skin = skin;
			GUI.depth = -999999;
			if(load_level)
			{
				load_level = false;
				GameBase.LoadLevel("lab_02");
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
