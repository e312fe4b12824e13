/*
 * Exit to lab_02's successor, lab_03, following the same two-flag pattern as the other level
 * exits.
 */
using UnityEngine;

public class lab02_lab_03 : Action 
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
			// The very negative depth draws this box in front of GUI from scripts with higher
			// depth values.
			GUI.depth = -999999;
			if(load_level)
			{
				load_level = false;
				GameBase.LoadLevel("lab_03");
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
