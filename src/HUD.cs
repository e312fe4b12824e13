/*
 * Draws the player's health, energy and fullness bars plus low-durability warning icons with
 * immediate-mode GUI each frame, reading current values from the PlayerController and
 * weapon_controller on the same GameObject. OnGUI draws only while the diary, inventory help and
 * help screen are all closed, and only when the Inventory has no storage attached. drawHealthBar
 * is a public variant that places the same bars relative to the inventory's widths and a
 * caller-supplied offset and screen height. Start must run before either draw path, because both
 * read the cached player reference.
 */
using UnityEngine;

public class HUD : MonoBehaviour {
	public Camera hudCamera;
	public GUISkin guiSkin;
	public Texture2D healthBar;
	public Texture2D healthIndicator;
	public Texture2D healthSymbol;
	
	public Texture2D energyBar;
	public Texture2D energyIndicator;
	public Texture2D energySymbol;
	
	public Texture2D fulnessBar;
	public Texture2D fulnessIndicator;
	public Texture2D fulnessSymbol;
	
	public Texture2D hudBackground;
	
	public Texture2D weaponLow;
	public Texture2D armorLow;
	public Texture2D helmetLow;
	
	public enum HudPos {
		bottom_left,
		bottom_right
	}
	
	public HudPos hudPos;
	
	/// <summary>
	/// Multiplies every bar texture's width and height and the 32-pixel symbol size, so fill widths
	/// scale with it too.
	/// </summary>
	public float hudScale = 0.5f;

	HudPos _hudPos;
	
	PlayerController player;
	weapon_controller weapons;

	// Use this for initialization
	void Start () {
		// Cached here and read by both OnGUI and drawHealthBar; other components are looked up
		// again on every call.
		player = this.GetComponent<PlayerController>();
		weapons = this.GetComponent<weapon_controller>();
	
		_hudPos = hudPos;
	}
	
	// Update is called once per frame
	void Update () {

		
	}
	
	void OnGUI() {
		if (GetComponent<PlayerDiary>().opened == false &&
			GetComponent<InventoryHelp>().enabled == false &&
			GetComponent<PlayerController>().showHelp == false) {
	
			GUI.skin = guiSkin;
			
			GUI.depth = -110;
			
			// Fill width is the scaled bar width times the stat's fraction; a 256-wide bar at
			// scale 0.5 with hp 50 of maxHp 100 gives 256*0.5*50/100 = 64.
			float health = healthBar.width * hudScale * player.hp / player.maxHp;
			float energy = energyBar.width * hudScale * player.energy / player.maxEnergy;
			float fulness = fulnessBar.width * hudScale * player.fulness / player.maxFulness;
			
			// The indicator is drawn 4 pixels narrower than this value, so the floor of 4 keeps
			// its width from going negative; at 0 hp the fill becomes 4 and the indicator width 0.
			if (health < 4) health = 4;
			if (energy < 4) energy = 4;
			if (fulness < 4) fulness = 4;
			
			// Overwritten every GUI pass from the inventory state, so the value set in the
			// inspector only matters until the first draw.
			if (GetComponent<Inventory>().opened) {
				hudPos = HudPos.bottom_right;
			} else {
				hudPos = HudPos.bottom_left;
			}

			// Nothing at all is drawn while storage is set, including the warning icons.
			if (GetComponent<Inventory>().storage != null) {
			} else {
				if (hudPos == HudPos.bottom_left) {
					GUI.Box(new Rect(10, Screen.height - 85, 210, 75), string.Empty);
					

					
					GUI.DrawTexture(new Rect(44, Screen.height-75, 	healthBar.width * hudScale, 		healthBar.height * hudScale),healthBar);
					// The fill sits 2 pixels inside the frame on each side, hence x+2, y+2 and
					// height-4.
					GUI.DrawTexture(new Rect(46, Screen.height-75 + 2, health-4, healthBar.height * hudScale - 4),healthIndicator);
					GUI.DrawTexture(new Rect(17, Screen.height-75, 			32*hudScale, 	32*hudScale),healthSymbol);
					
					GUI.DrawTexture(new Rect(44, Screen.height-55, 	energyBar.width * hudScale, 		energyBar.height * hudScale),energyBar);
					GUI.DrawTexture(new Rect(46, Screen.height-55 + 2, energy-4, energyBar.height * hudScale - 4),energyIndicator);
					GUI.DrawTexture(new Rect(17, Screen.height-55, 			32*hudScale, 	32*hudScale),energySymbol);
					
					GUI.DrawTexture(new Rect(44, Screen.height-35, 	fulnessBar.width * hudScale, 		fulnessBar.height * hudScale),fulnessBar);
					GUI.DrawTexture(new Rect(46, Screen.height-35 + 2, fulness-4, fulnessBar.height * hudScale - 4),fulnessIndicator);
					GUI.DrawTexture(new Rect(17, Screen.height-35, 			32*hudScale, 	32*hudScale),fulnessSymbol);
				} else if (hudPos == HudPos.bottom_right) {
				}	

				// Warning icons are drawn only while the inventory is closed.
				if (!GetComponent<Inventory>().opened) {
					
					GUIStyle warningLayout = new GUIStyle();
					warningLayout.fixedHeight = 72;
					warningLayout.fixedWidth = 72;
					GUI.contentColor = new Color(1,1,1,0.8f);
					// GUILayout stacks the 72x72 icons top to bottom inside this 100x224 area at
					// the left edge, from 100 pixels above mid-screen, so only as many slots as
					// there are triggered warnings are used.
					GUILayout.BeginArea(new Rect(20, Screen.height/2 - 100, 100, 224));
					
					// An icon appears when durability is strictly below 20; at exactly 20 none is
					// shown.
					if (GetComponent<PlayerController>().armorItem != null) {
						if (GetComponent<PlayerController>().armorItem.item_health < 20) {
							GUILayout.Box(armorLow, warningLayout);
						}
					}
					if (GetComponent<PlayerController>().helmetItem != null) {
						if (GetComponent<PlayerController>().helmetItem.item_health < 20) {
							GUILayout.Box(helmetLow, warningLayout);
						}
					}
					if (GetComponent<weapon_controller>().currentWeapon != null) {
						if (GetComponent<weapon_controller>().currentWeapon.itemAsoc != null) {
							if (GetComponent<weapon_controller>().currentWeapon.itemAsoc.item_health < 20) {
								GUILayout.Box(weaponLow, warningLayout);
							}
						}
					}
					
					GUILayout.EndArea();
					// Restores full opacity, since GUI.contentColor stays in effect for later GUI
					// drawing in the frame.
					GUI.contentColor = Color.white;
				}
			}
		}
	}

	/// <summary>
	/// Lays out the same box, bars and symbols relative to inv_w, eq_w and offset instead of the
	/// screen's left edge; with inv_w 400, eq_w 200 and a zero offset the box starts at x = 400 +
	/// 45 + 100 - 105 = 440, the bars at 475 and the symbols at 448, with the box top at screen_h -
	/// 110.
	/// </summary>
	public void drawHealthBar(Vector2 offset, float screen_h) {
		GUI.skin = guiSkin;
		
		GUI.depth = -110;
		
		float health = healthBar.width * hudScale * player.hp / player.maxHp;
		float energy = energyBar.width * hudScale * player.energy / player.maxEnergy;
		float fulness = fulnessBar.width * hudScale * player.fulness / player.maxFulness;
		
		// A fill below 4 is raised to 4 here too, as in OnGUI.
		if (health < 4) health = 4;
		if (energy < 4) energy = 4;
		if (fulness < 4) fulness = 4;
		
		float inv_w = GetComponent<Inventory>().inv_w;
		float eq_w = GetComponent<Inventory>().eq_w;
		float pady = 25;

		GUI.Box(new Rect(inv_w - offset.x + 20 + 25 + eq_w/2 - 105, screen_h - pady - 85 -offset.y, 210, 75), string.Empty);
		

		
		GUI.DrawTexture(new Rect(inv_w - offset.x + 30 + 50 + eq_w/2 - 105,  screen_h - offset.y-75 - pady,				healthBar.width * hudScale, 		healthBar.height * hudScale),healthBar);
		GUI.DrawTexture(new Rect(inv_w - offset.x + 30 + 50 + eq_w/2 - 105 + 2, screen_h - offset.y-75 - pady + 2, 		health-4, 	healthBar.height * hudScale - 4),healthIndicator);
		GUI.DrawTexture(new Rect(inv_w - offset.x + 35 + 50 + eq_w/2 - 105 - 32, screen_h - offset.y-75 - pady, 			32*hudScale, 	32*hudScale),healthSymbol);
		
		GUI.DrawTexture(new Rect(inv_w - offset.x + 30 + 50 + eq_w/2  - 105, screen_h -offset.y-pady-55,	energyBar.width * hudScale, 		energyBar.height * hudScale),energyBar);
		GUI.DrawTexture(new Rect(inv_w - offset.x + 30 + 50 + eq_w/2  - 105 + 2, screen_h -offset.y-pady-55 + 2, 	energy-4, 	energyBar.height * hudScale - 4),energyIndicator);
		GUI.DrawTexture(new Rect(inv_w - offset.x + 35 + 50 + eq_w/2 - 105 - 32, screen_h -offset.y-pady-55, 			32*hudScale, 	32*hudScale),energySymbol);
		
		GUI.DrawTexture(new Rect(inv_w - offset.x + 30 + 50 + eq_w/2  - 105, screen_h -offset.y-pady-35, 	fulnessBar.width * hudScale, 		fulnessBar.height * hudScale),fulnessBar);
		GUI.DrawTexture(new Rect(inv_w - offset.x + 30 + 50 + eq_w/2  - 105 + 2, screen_h -offset.y-pady-35 + 2, 	fulness-4, 	fulnessBar.height * hudScale - 4),fulnessIndicator);
		GUI.DrawTexture(new Rect(inv_w - offset.x + 35 + 50 + eq_w/2 - 105 - 32, screen_h -offset.y-pady-35, 			32*hudScale, 	32*hudScale),fulnessSymbol);
	}
}
