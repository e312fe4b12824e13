/*
 * When the player comes within 25 units, this freezes time, disables the player, fades a
 * full-screen box in, then shows "Loading..." and loads level 0.
 */
using UnityEngine;

public class helicopter : MonoBehaviour
{
	private GameObject player;
	public GUISkin skin;
	private bool draw_loading;
	private bool load_level;
	private float alpha;

	private void Start()
	{
		player = GameObject.FindGameObjectWithTag("Player");
	}

	private void Update()
	{
		if (Vector3.Distance(base.transform.position, player.transform.position) < 25f)
		{
			Time.timeScale = 0f;
			player.GetComponent<PlayerController>().DisablePlayer();
			draw_loading = true;
			load_level = true;
		}
	}

	private void OnGUI()
	{
		if (!draw_loading)
		{
			return;
		}
		GUI.skin = skin;
		GUI.depth = -999999;
		// Alpha rises by a fixed 0.005 per OnGUI call, not by Time.deltaTime, so the fade still
		// advances after timeScale is 0. Going from 0 to 1 takes 200 calls.
		if (alpha < 1f)
		{
			alpha += 0.005f;
			GUI.color = new Color(1f, 1f, 1f, alpha);
			GUI.Box(new Rect(0f, 0f, Screen.width, Screen.height), string.Empty);
			return;
		}
		GUI.Box(new Rect(0f, 0f, Screen.width, Screen.height), "Loading...");
		if (load_level)
		{
			// The flag is cleared before GameBase.LoadLevel is called.
			load_level = false;
			GameBase.LoadLevel(0);
		}
	}
}
