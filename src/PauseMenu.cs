/*
 * Draws a full-screen immediate-mode GUI overlay whose screen depends on the type field. Show is
 * the entry point. It closes the player's inventory, diary and note, pauses audio, stops time,
 * disables player control and enables this component so OnGUI and Update start running. Hide
 * undoes this, but restores control and time only when the inventory or its help panel is not
 * still holding the game. The exit and restart buttons first switch to the loading screen and set
 * a one-shot flag, and the next GUI pass loads the menu scene.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
    /// <summary>
    /// Selects the screen OnGUI draws. Show's argument sets it, and so do the buttons on each
    /// screen.
    /// </summary>
    public enum PauseMenuType
    {
        OptionsScreen,
        PauseScreen,
        LoadingScreen,
        GameOverScreen
    };

    public GUISkin skin;
    private GUIStyle headerStyle;
    public Texture2D line;
    public Texture2D black;
    public Texture2D red;
    /// <summary>
    /// These mirror the current audio and display settings. Start seeds them so the settings
    /// toggles open in the right state.
    /// </summary>
    private bool sound;
    private bool fullscreen;

    public PauseMenuType type = PauseMenuType.PauseScreen;
    /// <summary>
    /// One-shot request to load the menu scene. It is set together with LoadingScreen and cleared
    /// just before the load.
    /// </summary>
    private bool load_menu;
    /// <summary>
    /// Found by tag on the first Hide call and reused after that.
    /// </summary>
    private GameObject player;

    void Start()
    {
        headerStyle = new GUIStyle(skin.label);
        headerStyle.alignment = TextAnchor.MiddleCenter;
        headerStyle.fontSize = 32;
        // Any volume other than exactly 1.0 reads as sound off.
        sound = AudioListener.volume == 1.0f;
        fullscreen = Screen.fullScreen;
    }

    void Update()
    {
        // Update runs only while the menu is enabled, so the cursor stays free and visible for as
        // long as the menu is shown.
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
    }

    void OnGUI()
    {
        GUI.skin = skin;
        // A very low depth makes this GUI draw above other OnGUI output.
        GUI.depth = -9999999;
        GUI.color = new Color(1, 1, 1, 0.5f);
        if (GetComponent<PlayerController>().hp > 0)
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), black);
        else
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), red);
        GUI.color = Color.white;

        GUI.Label(new Rect(0, Screen.height - 120, Screen.width, 100), Strings.pauseHelp);

        if (type == PauseMenuType.PauseScreen)
        {
            #region Draw_Pause_Menu
            GUI.Label(new Rect(0, 100, Screen.width, 64), Strings.pause, headerStyle);
            GUI.DrawTexture(new Rect(Screen.width / 2 - 150, 100 + 45, 300, 20), line);
            GUILayout.BeginArea(new Rect(Screen.width / 2 - 200, (100 + 90), 400, 400));
            if (GUILayout.Button(Strings.continueGame))
            {
                Hide();
            }

            if (GUILayout.Button(Strings.settings))
            {
                type = PauseMenuType.OptionsScreen;
            }

            if (GUILayout.Button(Strings.exitToMenu))
            {
                // Show set the time scale to 0 and that value carries into the next scene, so it
                // is restored before leaving.
                Time.timeScale = 1;
                type = PauseMenuType.LoadingScreen;
                load_menu = true;
            }
            GUILayout.EndArea();
            #endregion
        }
        else if (type == PauseMenuType.OptionsScreen)
        {
            #region Draw_Settings_Menu
            GUI.Label(new Rect(0, 100, Screen.width, 64), Strings.settings, headerStyle);
            GUI.DrawTexture(new Rect(Screen.width / 2 - 150, 100 + 45, 300, 20), line);
            GUILayout.BeginArea(new Rect(Screen.width / 2 - 200, (100 + 90), 400, 400));
            sound = GUILayout.Toggle(sound, Strings.sound);
            // This runs every pass while the settings screen is drawn, so volume and fullscreen
            // follow their toggles at once.
            if (sound) AudioListener.volume = 1;
            else AudioListener.volume = 0;

            fullscreen = GUILayout.Toggle(fullscreen, Strings.fullscreen);
            Screen.fullScreen = fullscreen;

            if (GUILayout.Button(Strings.back))
            {
                type = PauseMenuType.PauseScreen;
            }
            GUILayout.EndArea();
            #endregion
        }
        else if (type == PauseMenuType.LoadingScreen)
        {
            GUI.Label(new Rect(0, 0, Screen.width, Screen.height), Strings.loading, headerStyle);
            if (load_menu)
            {
                // OnGUI can run several times per frame, so the flag is cleared first to request
                // the scene load only once.
                load_menu = false;
                Application.LoadLevel("0_menu");
            }
        }
        else if (type == PauseMenuType.GameOverScreen)
        {
            #region Draw_GameOver_Menu
            GUI.Label(new Rect(0, 100, Screen.width, 64), Strings.gameOver, headerStyle);
            GUI.DrawTexture(new Rect(Screen.width / 2 - 150, 100 + 45, 300, 20), line);
            GUILayout.BeginArea(new Rect(Screen.width / 2 - 200, (100 + 90), 400, 400));
            if (GUILayout.Button(Strings.lastSave))
            {
                Time.timeScale = 1;
                type = PauseMenuType.LoadingScreen;
                load_menu = true;
                // Stores the key "Restart" as 1, then takes the same menu-loading path as the exit
                // button.
                PlayerPrefs.SetInt("Restart", 1);
            }

            if (GUILayout.Button(Strings.exitToMenu))
            {
                Time.timeScale = 1;
                type = PauseMenuType.LoadingScreen;
                load_menu = true;
            }

            if (GUILayout.Button(Strings.quit))
            {
                Application.Quit();
            }
            GUILayout.EndArea();
            #endregion
        }
    }

    /// <summary>
    /// Defaults to the pause screen; a game-over caller passes GameOverScreen. Overlays are closed
    /// before pausing so none stays open behind the menu.
    /// </summary>
    public void Show(PauseMenuType mtype = PauseMenuType.PauseScreen)
    {
        if (GetComponent<Inventory>().opened)
        {
            GetComponent<Inventory>().close();
        }
        if (GetComponent<PlayerDiary>().opened)
        {
            GetComponent<PlayerDiary>().opened = false;
        }
        // A non-empty note string means a note is currently displayed.
        if (!string.IsNullOrEmpty(GetComponent<PlayerDiary>().note))
        {
            GetComponent<PlayerDiary>().hideNote();
        }
        AudioListener.pause = true;
        enabled = true;
        type = mtype;
        GetComponent<PlayerController>().DisablePlayer();
        Time.timeScale = 0;
        Cursor.visible = true;
    }

    /// <summary>
    /// Player control and the hidden cursor return only when neither the inventory nor
    /// InventoryHelp is active. Time and audio resume only when InventoryHelp is off, so that panel
    /// keeps the game frozen. The menu itself is always disabled, which stops OnGUI and Update.
    /// </summary>
    public void Hide()
    {
        if (player == null)
            player = GameObject.FindGameObjectWithTag("Player");
        if (!player.GetComponent<Inventory>().opened && !player.GetComponent<InventoryHelp>().enabled)
        {
            Cursor.visible = false;
            player.GetComponent<PlayerController>().EnablePlayer();
        }
        if (!player.GetComponent<InventoryHelp>().enabled)
        {
            Time.timeScale = 1;
            AudioListener.pause = false;
        }
        enabled = false;
    }
}
