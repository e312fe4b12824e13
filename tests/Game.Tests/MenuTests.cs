/*
 * Drives the pause menu, its settings, exit to menu, the game-over screen and the inventory help.
 * Play.Click finds the last drawn control with a given text and sends a press, then a release,
 * over its centre. A control must therefore have been drawn in an earlier frame, which is why most
 * clicks follow an idle line. Each state is read through Time.timeScale, AudioListener.pause, the
 * cursor and mouse-look sensitivity: opening a menu changes them and closing it must restore them.
 */
using UnityEngine.SceneManagement;
using static Game.Tests.DiaryTests;

namespace Game.Tests
{
    /// <summary>The pause menu, its settings, leaving, the game-over screen and the inventory help,
    /// clicked where the GUI drew them.</summary>
    public class MenuTests
    {
        [Fact]
        public void EscapePausesEverythingAndContinueOrEscapeResumes()
        {
            Play.Start();
            GameObject p = Level.player;
            PauseMenu menu = p.GetComponent<PauseMenu>();
            PlayerDiary d = p.GetComponent<PlayerDiary>();
            MouseLook look = p.GetComponent<FirstPersonController>().m_MouseLook;
            // Escape over the inventory only closes it; a note left on screen goes with the pause.
            Play.Lines("MouseX=60", "Use", "Tab", "idle 1");
            Play.Lines(OnItem("Note") + " rmb", "Escape", "idle 1");
            Assert.False(menu.enabled);
            Assert.False(p.GetComponent<Inventory>().opened);
            // The note is still on screen after the inventory has closed.
            Assert.NotEqual("", d.note);

            // The second Escape opens the pause and clears the note.
            Play.Lines("Escape", "idle 1");
            Assert.True(menu.enabled);
            Assert.Equal("", d.note);
            Assert.True(Shown("PAUSE") && Shown("Continue") && Shown("SETTINGS") && Shown("Exit to menu"));
            Assert.Equal(0, Time.timeScale);
            Assert.True(AudioListener.pause);
            Assert.True(Cursor.visible);
            Vector3 at = p.transform.position;
            // While paused, walking and turning tokens change neither the position nor the yaw of
            // 180. The yaw is rounded to absorb float error in eulerAngles.
            Play.Lines("w MouseX=30", "idle 1");
            Assert.Equal(at, p.transform.position);
            Assert.Equal(180, System.Math.Round(p.transform.eulerAngles.y));

            Play.Click("Continue");
            Assert.False(menu.enabled);
            Assert.Equal(1, Time.timeScale);
            Assert.False(AudioListener.pause);
            Assert.False(Cursor.visible);
            // A sensitivity of 3 shows that Continue gave mouse look back.
            Assert.Equal(3, look.XSensitivity);
            // Escape, a frame, then Escape again opens the pause and closes it, leaving the game
            // running.
            Play.Lines("Escape", "idle 1", "Escape");
            Assert.False(menu.enabled);
            Assert.Equal(1, Time.timeScale);
            Assert.Empty(Host.errors);
        }

        [Fact]
        public void SettingsTogglesSetSoundAndFullScreenAtOnceAndBackReturns()
        {
            Play.Start();
            Screen.fullScreen = false;                          // the window the game was started in
            Play.Lines("Escape", "idle 1");
            Play.Click("SETTINGS");
            Play.Lines("idle 1");
            Assert.True(Shown("Sound") && Shown("Fullscreen") && Shown("Back"));
            // Opening the settings by itself leaves fullscreen as it was.
            Assert.False(Screen.fullScreen);
            Play.Click("Sound");
            // Each toggle takes effect on its click, with no apply step. Sound goes to volume 0,
            // and the second click brings it back to 1.
            Assert.Equal(0, AudioListener.volume);
            Play.Click("Fullscreen");
            Assert.True(Screen.fullScreen);
            Play.Click("Sound");
            Assert.Equal(1, AudioListener.volume);
            Play.Click("Back");
            Play.Lines("idle 1");
            Assert.True(Shown("PAUSE") && Shown("Continue"));
            Assert.Empty(Host.errors);
        }

        [Fact]
        public void ExitToMenuRestoresTimeShowsLoadingAndLoadsTheMenuOnce()
        {
            Play.Start();
            int loads = 0;
            // The counter is added after Play.Start, so only loads that follow the exit click are
            // counted.
            SceneManager.sceneLoaded += (s, m) => loads++;
            Play.Lines("Escape", "idle 1");
            Play.Click("Exit to menu");
            // Time is restored on the click itself, before any later frame.
            Assert.Equal(1, Time.timeScale);
            Play.Lines("idle 1");
            Assert.True(Shown("Loading"));
            Play.Lines("idle 5");
            Assert.Equal("0_menu", SceneManager.GetActiveScene().name);
            // One sceneLoaded over the five frames shows the menu was loaded only once.
            Assert.Equal(1, loads);
            Assert.Empty(Host.errors);
        }

        [Fact]
        public void DeathBringsTheGameOverScreenWithQuitAndLastSave()
        {
            using UserFolder folder = new UserFolder();
            Play.Start();
            Play.Lines("idle 2", "Use");
            GameBase.SaveGame();
            PauseMenu menu = Level.player.GetComponent<PauseMenu>();
            Level.player.GetComponent<PlayerController>().applyDamage(1000);   // a zombie's killing blow
            // 140 frames after death the pause menu is still off. The 20 frames below reach the
            // game-over screen.
            Play.Lines("idle 140");
            Assert.False(menu.enabled);
            Play.Lines("idle 20");                              // three seconds after death
            Assert.True(Shown("Game over") && Shown("Last save") && Shown("Exit to menu") && Shown("Quit"));
            // The red texture is drawn as part of the game-over screen.
            Assert.Contains(Host.gui, g => g.texture == menu.red);
            Play.Lines("Escape", "idle 1");                     // Escape does not leave it
            Assert.True(Shown("Game over"));

            // The test carries on after Quit, so the same screen is still there for Last save.
            Play.Click("Quit");
            Assert.True(Host.quit);
            Assert.Empty(Host.errors);
            Play.Click("Last save");
            // Last save sets the Restart preference and restores time. The menu scene, loaded on
            // the next frames, continues from the save and clears the preference.
            Assert.Equal(1, PlayerPrefs.GetInt("Restart", 0));
            Assert.Equal(1, Time.timeScale);
            Play.Lines("idle 1", "");                           // the menu opens and continues from the save
            Assert.Equal("lab_01", SceneManager.GetActiveScene().name);
            Assert.Equal(0, PlayerPrefs.GetInt("Restart", 0));
            // Full hp comes back because the save was made before the damage.
            Assert.Equal(100, Play.Pc.hp);
            Assert.Equal("Diary,Medkit", Held);
            Assert.Empty(Host.errors);
        }

        [Fact]
        public void InventoryHelpPagesThroughThreeTipsAndCloseGivesTheGameBack()
        {
            Play.Start();
            GameObject p = Level.player;
            InventoryHelp help = p.GetComponent<InventoryHelp>();
            MouseLook look = p.GetComponent<FirstPersonController>().m_MouseLook;
            Play.Lines("Tab", "idle 1");
            // The ? button is drawn in the open inventory.
            Play.Click("?");
            Play.Lines("idle 1");
            Assert.True(help.enabled);
            Assert.Equal(0, Time.timeScale);
            Assert.True(AudioListener.pause);
            Assert.True(Cursor.visible);
            // On the first tip Prev tip is not drawn, and on the last tip Next tip is not drawn.
            Assert.True(Shown("Tips (1 of 3)") && Shown(Strings.helpText_1) && Shown("Close") && !Shown("Prev tip"));
            Assert.Contains(Host.gui, g => g.texture == help.help_1);
            Play.Click("Next tip");
            Play.Click("Next tip");
            Play.Lines("idle 1");
            Assert.True(Shown("Tips (3 of 3)") && Shown(Strings.helpText_3) && Shown("Close") && !Shown("Next tip"));
            Assert.Contains(Host.gui, g => g.texture == help.help_3);
            Play.Click("Prev tip");
            Play.Lines("idle 1");
            Assert.True(Shown("Tips (2 of 3)") && Shown(Strings.helpText_2));
            Play.Click("Prev tip");
            Play.Lines("idle 1");
            Play.Click("Close");
            Assert.False(help.enabled);
            Assert.Equal(1, Time.timeScale);
            Assert.False(AudioListener.pause);
            Assert.True(Cursor.visible);                        // the inventory still holds the game
            // With the inventory still open, mouse look stays at 0 after the help closes.
            Assert.Equal(0, look.XSensitivity);

            // From its trigger, with a pause over it: Continue leaves the help holding the game.
            Play.Lines("Tab", "MouseX=60");
            // Closing the inventory, turning right and walking 160 frames reach the help's
            // trigger, which opens the help by itself.
            Play.Lines(Repeat("w", 160));
            Assert.True(help.enabled);
            Play.Lines("Escape", "idle 1");
            // The pause hides the help's Close button.
            Assert.True(Shown("PAUSE") && !Shown("Close"));
            Play.Click("Continue");
            // Continue leaves time stopped and audio paused, because the help is still open.
            Assert.Equal(0, Time.timeScale);
            Assert.True(AudioListener.pause);
            Play.Lines("idle 1");
            Assert.True(Shown("Tips (1 of 3)"));
            Play.Click("Close");
            Assert.Equal(1, Time.timeScale);
            // With nothing else open, Close hides and locks the cursor and gives mouse look its
            // sensitivity of 3 again.
            Assert.False(Cursor.visible);
            Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
            Assert.Equal(3, look.XSensitivity);
            Assert.Empty(Host.errors);
        }
    }
}
