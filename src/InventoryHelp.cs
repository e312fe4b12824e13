/*
 * Shows a three-page help overlay with immediate-mode GUI, drawn only while this component is
 * enabled. EnableHelp freezes time and audio, frees the cursor, disables the player and resets to
 * page 1. DisableHelp restarts time and audio, but keeps the cursor free and the player disabled
 * while the Inventory on this object is open. OnGUI draws nothing while PauseMenu is enabled. On
 * the first and last pages the Prev and Next buttons turn into Close buttons.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class InventoryHelp : MonoBehaviour {
	public GUISkin skin = null;
	public Texture2D help_1 = null;
	public Texture2D help_2 = null;
	public Texture2D help_3 = null;
	/// <summary>
	/// Current page, kept between 1 and 3 by the Prev and Next buttons.
	/// </summary>
	private int page = 1;

	void Start() {
	}
		
	void Update() {
	}

	public void EnableHelp() {
		this.enabled = true;
		AudioListener.pause = true;
		Cursor.visible = true;
		Cursor.lockState = CursorLockMode.None;
		GetComponent<PlayerController>().DisablePlayer();
		Time.timeScale = 0;
		page = 1;
	}

	public void DisableHelp() {
		this.enabled = false;
		AudioListener.pause = false;
		if (!GetComponent<Inventory>().opened) {
			Cursor.visible = false;
			Cursor.lockState = CursorLockMode.Locked;
			GetComponent<PlayerController>().EnablePlayer();
		}
		Time.timeScale = 1;
	}

	void OnGUI() {
		if (!GetComponent<PauseMenu>().enabled) {
			// The 600x550 box shrinks on small screens, for example to 580 wide on a 580-pixel
			// screen, or to height minus 20 on a short one.
			float w = 600; float h = 550;
			if (Screen.width < w) w = Screen.width;
			if (Screen.height < h) h = Screen.height - 20;
			float x = Screen.width / 2;
			float y = 20;

			GUI.skin = skin;
			// A lower depth draws in front of other OnGUI calls, so the help covers other GUI.
			GUI.depth = -1500;

			Texture2D t = help_1;
			string s = Strings.helpText_1;

			switch (page) {
				case 1: t = help_1; s = Strings.helpText_1; break;
				case 2: t = help_2; s = Strings.helpText_2; break;
				case 3: t = help_3; s = Strings.helpText_3; break;
			}

			GUI.Box(new Rect(x - w / 2, y, w, h), string.Empty);
			GUI.DrawTexture(new Rect(x - (w - 50) / 2, y + 10, w - 50, h - 200), t, ScaleMode.ScaleToFit);
			GUI.Label(new Rect(x - w / 2 + 15, y + 15 + h - 200, w - 30, 140), s);

			GUIStyle style = new GUIStyle(skin.label);
			style.alignment = TextAnchor.UpperCenter;
			// Page counter label, for example "(2 of 3)" after the tips text.
			GUI.Label(new Rect(x - (w - 30) / 2, y + 25 + h - 200 + 125, w - 30, 24), Strings.tips + " (" + page + " " + Strings.of + " 3)", style);
			if (page > 1) {
				if (GUI.Button(new Rect(x - w / 2 + 20, y + 25 + h - 200 + 125, 100, 30), Strings.helpPrev)) {
					page--;
					if (page < 1) {
						page = 3;
					}
				}
			} else {
				if (GUI.Button(new Rect(x - w / 2 + 20, y + 25 + h - 200 + 125, 100, 30), Strings.closeHelp)) {
					DisableHelp();
				}
			}

			if (page < 3) {
				if (GUI.Button(new Rect(x + w / 2 - 120, y + 25 + h - 200 + 125, 100, 30), Strings.helpNext)) {
					page++;
					if (page > 3) {
						page = 1;
					}
				}
			} else {
				if (GUI.Button(new Rect(x + w / 2 - 120, y + 25 + h - 200 + 125, 100, 30), Strings.closeHelp)) {
					DisableHelp();
				}
			}
		}
	}
}
