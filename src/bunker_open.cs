/*
 * When triggered as an Action, plays a closing clip on the main camera's audio source, turns off
 * the highlighter and sets two flags. The next OnGUI pass starts loading lab_01 and keeps drawing
 * a full-screen loading box.
 */
using UnityEngine;

public class bunker_open : Action 
{

	public AudioClip bunkerClose;
	public Hightlighter hg;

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
				// The flag is cleared before the call, so the several OnGUI events in one frame
				// start the load only once.
				load_level = false;
				GameBase.LoadLevel("lab_01");
			}
			GUI.Box(new Rect(0, 0, Screen.width, Screen.height), Strings.loading);
		}
 	}

	public override void onTrigger ()
	{
		Camera.main.GetComponent<AudioSource>().clip = bunkerClose;
		Camera.main.GetComponent<AudioSource>().Play();
		hg.Deactivate();
		draw_loading = true;
		load_level = true;
	}
}
