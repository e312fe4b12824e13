/*
 * Plays the game's opening through the Play, Level and Host helpers and checks the results: the
 * menu splash and its first-run preference, the intro camera handing control to the player,
 * PlayerStart placing or spawning the player across scene loads, movement with the weapon bob, and
 * the HUD. Each test starts a scene, feeds input tokens or idle frames through Play.Lines, then
 * reads scene objects and the GUI draws Host recorded. Assertions only hold after the frames that
 * produce the state have run, so the order of Lines calls and checks matters. Each test ends by
 * requiring Host.errors to be empty.
 */
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace Game.Tests
{
    /// <summary>The start: splash, intro, PlayerStart, movement with the weapon bob, and the HUD.</summary>
    public class StartTests
    {
        [Fact]
        public void SplashShowsThePictureOnTheFirstRunOnlyAndStartsTheGameOtherwise()
        {
            Play.Start("0_menu");
            Play.Lines("idle 1");
            // A fresh Play.Start counts as a first run, so the splash object exists and holds the
            // 320 by 180 picture.
            Assert.True(Level.splash != null);
            Sprite sprite = Level.splash.GetComponent<UnityEngine.UI.Image>().sprite;
            Assert.Equal(320, sprite.texture.width);
            Assert.Equal(180, sprite.texture.height);
            // GetInt falls back to 0 when the key was never written, so reading 1 proves the first
            // run stored ShowLogo.
            Assert.Equal(1, PlayerPrefs.GetInt("ShowLogo", 0));
            Assert.False(Level.fade.activeInHierarchy);

            // A later run: the picture is skipped, the fade and the menu sound start.
            SceneManager.LoadScene("0_menu");
            // Reloading with SceneManager instead of Play.Start keeps the stored ShowLogo, which
            // is what makes this a later run; the third part relies on Play.Start to give a first
            // run again.
            Play.Lines("idle 2");
            Assert.True(Level.splash == null);
            Assert.True(Level.fade.activeInHierarchy);
            Assert.True(Level.menuSound.activeInHierarchy);
            Assert.Equal(1.5f, Level.fade.GetComponent<UnityEngine.UI.Image>().color.a);

            // A first run without the picture file starts the game too.
            string file = Path.Combine(AppContext.BaseDirectory, "fsdata", "splash2.jpg");
            // Renaming the picture makes the first run find no file; the finally block renames it
            // back even when an assertion throws, so later tests still see it.
            File.Move(file, file + ".away");
            try
            {
                Play.Start("0_menu");
                Play.Lines("idle 1");
                Assert.True(Level.splash == null);
                Assert.True(Level.fade.activeInHierarchy);
            }
            finally { File.Move(file + ".away", file); }
            Assert.Empty(Host.errors);
        }

        [Fact]
        public void IntroCoversTheScreenUntilPlaceActorHandsOverToThePlayer()
        {
            Play.Start();
            camera_intro intro = Level.intro.GetComponent<camera_intro>();
            // Set visible first, so the hidden cursor after one frame can only come from the
            // intro.
            Cursor.visible = true;
            Play.Lines("idle 1");
            Assert.False(Cursor.visible);
            Assert.Contains(Host.gui, r => r.texture == intro.blackScreen && r.rect.width == Screen.width && r.rect.height == Screen.height);
            // Task 1 stays hidden while the intro plays and becomes visible only after the
            // hand-over.
            Assert.False(Level.player.GetComponent<PlayerDiary>().tasks.First(t => t.code == 1).visible);

            // The player is switched off and the intro given pitch 20, yaw 90, roll 10; after the
            // hand-over the player is active again with (0, 90, 0), so only the intro's yaw is
            // carried over.
            Level.player.SetActive(false);
            Level.intro.transform.eulerAngles = new Vector3(20, 90, 10);
            Play.Lines("intro", "idle 1");
            Assert.True(Level.player.activeInHierarchy);
            Vector3 e = Level.player.transform.eulerAngles;
            Assert.Equal(0, e.x, 3);
            Assert.Equal(90, e.y, 3);
            Assert.Equal(0, e.z, 3);
            Assert.True(Level.player.GetComponent<PlayerDiary>().tasks.First(t => t.code == 1).visible);
            // Unity's == overload is true for a destroyed object, so this checks that the intro
            // removed itself.
            Assert.True(Level.intro == null);
            Assert.False(Drawn(intro.blackScreen));
            Assert.Empty(Host.errors);
        }

        [Fact]
        public void PlayerStartPlacesTheKeptPlayerOrSpawnsOne()
        {
            // Starting in a later scene there is no player yet: PlayerStart spawns the prefab.
            Play.Start("lab_02");
            // With no kept player, the tagged object is a fresh prefab copy, and Unity names such
            // copies with "(Clone)".
            GameObject spawned = GameObject.FindGameObjectWithTag("Player");
            Assert.Equal("Player(Clone)", spawned.name);
            Assert.Equal(Level.start.transform.position, spawned.transform.position);

            // The kept player is moved to the next scene's start; a drawn weapon stays drawn.
            Play.Start();
            weapon_controller wc = Level.player.GetComponent<weapon_controller>();
            GameObject pistol = (GameObject)UnityEngine.Object.Instantiate(Level.prefabs["Pistol"]);
            Level.player.GetComponent<Inventory>().enableItem(pistol.GetComponent<Item>());
            // The player is moved off the start and turned to yaw 90 first, so the checks after
            // the load show both position and yaw reset to the new start's.
            Level.player.transform.position = new Vector3(5, 0.9f, 5);
            Level.player.transform.eulerAngles = new Vector3(0, 90, 0);
            SceneManager.LoadScene("lab_02");
            // One frame lets the loaded scene's PlayerStart run before anything is read.
            Host.Frame();
            // Same instance, not a new spawn: the player object survives the scene load.
            Assert.Same(Level.player, GameObject.FindGameObjectWithTag("Player"));
            Assert.Equal(Level.start.transform.position, Level.player.transform.position);
            Assert.Equal(0, Level.player.transform.eulerAngles.y, 3);
            Assert.Equal("pistol", wc.currentWeapon.name);

            // A weapon left without its model (after a death) is put away.
            Pc.applyDamage(1000);
            Host.Frame();
            SceneManager.LoadScene("lab_03");
            Host.Frame();
            Assert.Null(wc.currentWeapon);
            Assert.Empty(Host.errors);
        }

        [Fact]
        public void KeysWalkRunAndJumpTheMouseTurnsAndTheWeaponBobs()
        {
            Play.Start();
            Transform p = Level.player.transform;
            // The first WeaponBob found is the holder whose local position shows the bob; rest is
            // taken before any movement.
            Transform holder = UnityEngine.Object.FindObjectsOfType<WeaponBob>()[0].transform;
            Vector3 rest = holder.localPosition;
            Play.Lines("w");
            float walk = p.position.z;
            Play.Lines("w LeftShift");
            Assert.True(walk > 0 && p.position.z - walk > walk);   // running covers more ground
            // One strafe step moves x by the same distance as one walk step moved z, so strafing
            // and walking share a speed.
            Play.Lines("d");
            Assert.Equal(walk, p.position.x, 3);
            float z = p.position.z;
            // Back and left undo one step each: z drops by walk and x returns to 0, so the player
            // starts at x 0.
            Play.Lines("s", "a");
            Assert.Equal(z - walk, p.position.z, 3);
            Assert.Equal(0, p.position.x, 3);
            Assert.NotEqual(rest, holder.localPosition);

            float ground = p.position.y;
            Play.Lines("Space", "idle 5");
            Assert.True(p.position.y > ground + 0.3f);
            Play.Lines("idle 60");
            Assert.Equal(ground, p.position.y, 3);
            Assert.True(Level.player.GetComponent<CharacterController>().isGrounded);

            // Starting from yaw 0, MouseX=10 gives yaw 30, that is 3 degrees per unit.
            Play.Lines("MouseX=10");
            Assert.Equal(30, p.eulerAngles.y, 3);

            // With the inventory open the weapon holds still.
            Play.Lines("Tab", "idle 20");
            Vector3 held = holder.localPosition;
            Play.Lines("w", "w", "MouseX=5 MouseY=5", "w");
            Assert.Equal(held, holder.localPosition);
            Assert.Empty(Host.errors);
        }

        [Fact]
        public void HudDrawsTheStatBarsAndLowWearIconsAndHidesBehindPanels()
        {
            Play.Start();
            HUD hud = Level.player.GetComponent<HUD>();
            Pc.hp = 50;
            Pc.energy = 25;
            Play.Lines("idle 1");
            // Ordering by rect.y lists the bars top first, which ties each width check below to
            // one bar.
            GuiRecord[] fills = Host.gui.Where(r => r.texture == hud.healthIndicator).OrderBy(r => r.rect.y).ToArray();
            Assert.Equal(3, fills.Length);
            // A bar's width is 256 × 0.5 × fraction − 4: hp 50% gives 60, energy 25% gives 28, and
            // the third bar at full gives 124; precision 0 compares whole numbers.
            Assert.Equal(256 * 0.5f * 0.5f - 4, fills[0].rect.width, 0);
            Assert.Equal(256 * 0.5f * 0.25f - 4, fills[1].rect.width, 0);
            Assert.Equal(256 * 0.5f - 4, fills[2].rect.width, 0);
            Assert.False(Drawn(hud.armorLow) || Drawn(hud.helmetLow) || Drawn(hud.weaponLow));

            // Worn pieces under 20 durability show their icons; at 20 none.
            Item armor = Make("Armor_1"), helmet = Make("Helmet_1"), pistol = Make("Pistol");
            foreach (Item i in new[] { armor, helmet, pistol }) Inv.enableItem(i);
            // Just under 20 shows the icon, exactly 20 does not, so the limit is strictly less
            // than 20.
            armor.item_health = 19.9f;
            helmet.item_health = 20;
            pistol.item_health = 5;
            Play.Lines("idle 1");
            Assert.True(Drawn(hud.armorLow) && Drawn(hud.weaponLow));
            Assert.False(Drawn(hud.helmetLow));

            // Nothing while help, the diary or a storage is up.
            Play.Lines("F1", "F1");
            Assert.False(Drawn(hud.healthBar));
            Play.Lines("idle 2");
            Assert.True(Drawn(hud.healthBar));
            // Enabling a Diary item opens the diary, and the HUD stays hidden until closeDiary.
            Inv.enableItem(Make("Diary"));
            Play.Lines("idle 1");
            Assert.False(Drawn(hud.healthBar));
            Level.player.GetComponent<PlayerDiary>().closeDiary();
            // After 30 idle frames, MouseX=30 turns toward the chest, which the Use then opens.
            Play.Lines("idle 30", "MouseX=30", "Use", "idle 1");
            Assert.Same(Level.storage.GetComponent<Storage>(), Inv.storage);
            Assert.False(Drawn(hud.healthBar) || Drawn(hud.armorLow));
            Assert.Empty(Host.errors);
        }
    }
}
