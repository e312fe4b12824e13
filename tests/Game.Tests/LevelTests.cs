/*
 * Runs whole-game scenarios through Play: walking through level exits, the helicopter ending, and
 * saving then continuing. UserFolder points HOME at a fresh temporary directory and unsets
 * XDG_DOCUMENTS_DIR, so each test's savedata.sav lands where the test can find and delete it;
 * disposing it restores both variables. Leave bundles the checks every exit must pass. State
 * flattens the backpack, equipment, stats, clips and diary into one string, so a saved game can be
 * compared with what Continue rebuilds. Environment variables and PlayerPrefs are shared by the
 * whole process, so values set before a continue are what the assertions after it read.
 */
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace Game.Tests
{
    /// <summary>Points the user folder (HOME, so the documents folder) at a new temporary directory.</summary>
    sealed class UserFolder : IDisposable
    {
        /// <summary>
        /// Both values are read when the object is built, before the constructor replaces them, so
        /// Dispose can put them back. Either may be null if the variable was unset, and setting a
        /// variable to null removes it.
        /// </summary>
        readonly string home = Environment.GetEnvironmentVariable("HOME"), docs = Environment.GetEnvironmentVariable("XDG_DOCUMENTS_DIR");
        /// <summary>
        /// A Guid in N format gives each instance its own directory, so no test sees the save files
        /// of an earlier one.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        /// <summary>The save files the game wrote under the scratch HOME.</summary>
        public string[] Saves { get { return Directory.GetFiles(dir, "savedata.sav", SearchOption.AllDirectories); } }

        public UserFolder()
        {
            // The Documents folder is created before HOME points at the directory, so a documents
            // folder already exists under the new HOME.
            Directory.CreateDirectory(Path.Combine(dir, "Documents"));
            Environment.SetEnvironmentVariable("HOME", dir);
            // Unsetting this leaves HOME as the only variable here that places the documents
            // folder.
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", null);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("HOME", home);
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", docs);
            // The recursive delete removes the save and anything else written under the scratch
            // HOME, after both variables are restored.
            Directory.Delete(dir, true);
        }
    }

    public class LevelTests
    {
        static string Scene { get { return SceneManager.GetActiveScene().name; } }
        /// <summary>
        /// The exit and door sounds are checked through the clip of the main camera's AudioSource.
        /// A missing source or clip throws here.
        /// </summary>
        static string CameraClip { get { return Camera.main.GetComponent<AudioSource>().clip.name; } }

        /// <summary>Uses the exit in sight: the sound, the loading box and the new scene on the same frame.</summary>
        static void Leave(string look, string to)
        {
            // These are two frames: the look token turns the view, or is an empty frame when given
            // as "", and Use then acts on whatever is in sight.
            Play.Lines(look, "Use");
            Assert.Equal("hatch_close", CameraClip);
            Assert.Contains(Host.gui, g => g.kind == "Box" && g.text == "Loading");
            Assert.Equal(to, Scene);
            // The new player must stand at the spawn point (0, 0.9, 0) on the same frame the scene
            // changes.
            Assert.Equal(new Vector3(0, 0.9f, 0), Player.transform.position);
        }

        [Fact]
        public void LevelExitsCarryThePlayerAndItsItemsOn()
        {
            using UserFolder folder = new UserFolder();
            Play.Start();
            // Two idle frames let the level settle, then Use picks up the item in sight. The last
            // backpack entry is kept to prove it survives the exits.
            Play.Lines("idle 2", "Use");
            Item medkit = Inv.getItems().Last();
            GameObject lying = Level.items[1];
            Play.Lines("MouseX=-30");
            // A turn of 30 to the left and 50 running frames bring the player to the first exit.
            Play.Lines(Repeat("LeftShift w", 50));
            Leave("", "lab_02");
            // The first exit writes exactly one savedata.sav under the scratch HOME.
            Assert.Single(folder.Saves);
            // Unity's == reports a destroyed object as null, so this proves the item left lying in
            // lab_01 went with its scene while the carried one did not.
            Assert.True(lying == null);
            Assert.True(medkit != null);
            Leave("MouseX=60", "lab_03");
            Leave("MouseX=60", "lab_04");

            // lab_04's door wants the card: without it only the closed sound.
            Play.Lines("MouseX=60", "Use", "", "");
            Assert.Equal("door_close", CameraClip);
            Assert.Equal("lab_04", Scene);
            // Held then lists BlueCard, so this sequence picks the card up and then uses the door
            // with it.
            Play.Lines("MouseX=60", "Use", "MouseX=60", "Use", "");
            Assert.Equal("lab_04_02", Scene);
            Assert.Equal("Diary,Medkit,BlueCard", Held);

            // lab_04_02's door opens by key only after the SOS panel; the card is used up.
            Play.Lines(Repeat("d", 30));
            // Moving right, then forward, brings the player to the door. Used before the panel,
            // the door only plays its closed sound.
            Play.Lines(Repeat("w", 20));
            Play.Lines("Use", "");
            Assert.Equal("door_close", CameraClip);
            // The player backs out the same way to reach the SOS panel, and Use presses it.
            Play.Lines(Repeat("s", 20));
            Play.Lines(Repeat("a", 30));
            Play.Lines("Use");
            // Back at the door, Use now opens it, and the card leaves the backpack.
            Play.Lines(Repeat("d", 30));
            Play.Lines(Repeat("w", 20));
            Play.Lines("Use", "");
            Assert.Equal("lab_05", Scene);
            Assert.Equal("Diary,Medkit", Held);
            Leave("MouseX=-30", "island_02");
            Leave("MouseX=-30", "lab_01");
            Assert.Empty(Host.errors);
        }

        [Fact]
        public void HelicopterStopsTimeFadesAndLoadsTheMenu()
        {
            Play.Start("island_02");
            // 76 running frames stop just short of the helicopter, with time still running. The
            // 77th frame reaches it and stops time.
            Play.Lines(Repeat("LeftShift w", 76));
            Assert.Equal(1, Time.timeScale);
            Play.Lines("LeftShift w");
            Assert.Equal(0, Time.timeScale);
            // Mouse look is frozen by setting its sensitivity to zero.
            Assert.Equal(0, Player.GetComponent<FirstPersonController>().m_MouseLook.XSensitivity);
            // The fade adds 0.005 a pass in floats, the first in the frame that stopped time: 201
            // passes reach alpha 1, the next one loads.
            Play.Lines("idle 200");
            Assert.DoesNotContain(Host.gui, g => g.text == "Loading...");
            Assert.Equal("island_02", Scene);
            // The 201st pass, counting the frame that stopped time, reaches alpha 1. This next
            // frame shows Loading... and loads the menu.
            Play.Lines("");
            Assert.Contains(Host.gui, g => g.text == "Loading...");
            Assert.Equal("0_menu", Scene);
            Assert.Empty(Host.errors);
        }

        /// <summary>
        /// An empty slot reads "-", so it cannot be mistaken for an item's name.
        /// </summary>
        static string Slot(Inventory.Cell c) { return c == null ? "-" : c.item.item_name; }

        /// <summary>What a save must bring back: items, slots, ammo, stats, clips and the diary.</summary>
        static string State()
        {
            // Events and tasks are sorted by code, so the diary part depends only on which entries
            // are visible. Ammo adds its size, and hp and fulness are rounded to one decimal.
            // Energy is left out and checked on its own after the reload.
            PlayerDiary d = Diary;
            return string.Join(",", Inv.getItems().Select(i => i.item_name + (i is Ammo a ? ":" + a.size : "")))
                + " w=" + Slot(Inv.weapon) + " a=" + Slot(Inv.armor) + " h=" + Slot(Inv.helmet) + " q2=" + Slot(Inv.quick2)
                + " drawn=" + Wc.currentWeapon?.name + " armor=" + Pc.armorItem?.item_name
                + " stats=" + Pc.hp.ToString("0.0") + "/" + Pc.fulness.ToString("0.0")
                + " clips=" + string.Join("/", Wc.weapons.Select(w => w.clipSize))
                + " diary=" + string.Join("", d.events.OrderBy(e => e.code).Concat(d.tasks.OrderBy(e => e.code)).Select(e => e.visible ? "+" : "-"));
        }

        [Fact]
        public void SaveAndContinueRebuildTheSameGame()
        {
            using UserFolder folder = new UserFolder();
            Play.Start();
            Play.Lines("idle 2");
            // Each item enters the backpack through Give. The pistol, armour and helmet are then
            // cleared from their cells, put into their slots and enabled. The medkit goes to quick
            // slot 2 without enableItem.
            Item pistol = Give("Pistol"), armor = Give("Armor_1"), helmet = Give("Helmet_1"), medkit = Give("Medkit");
            ((Ammo)Give("Ammo_9x19")).size = 17;
            Give("Note");
            Inv.clearCells(pistol);
            Inv.weapon = new Inventory.Cell { item = pistol };
            Inv.enableItem(pistol);
            Inv.clearCells(armor);
            Inv.armor = new Inventory.Cell { item = armor };
            Inv.enableItem(armor);
            Inv.clearCells(helmet);
            Inv.helmet = new Inventory.Cell { item = helmet };
            Inv.enableItem(helmet);
            Inv.clearCells(medkit);
            Inv.quick2 = new Inventory.Cell { item = medkit };
            Play.Lines("idle 60");
            Pc.hp = 55;
            Pc.energy = 44;
            Pc.fulness = 33;
            // The clip size of weapons[5] is set to 2, so the clips part of State depends on a
            // value the save must carry.
            Wc.weapons[5].clipSize = 2;
            Diary.tasks[2].visible = true;
            GameBase.SaveGame();
            // This snapshot, taken right after saving, is the reference for both reloads below.
            string saved = State();

            PlayerPrefs.SetInt("ShowLogo", 1);
            Play.Lines("Language=1 continue", "");             // the preferences outlive the fresh start
            // The Continue flag is back to 0 once the continue has run.
            Assert.Equal(0, PlayerPrefs.GetInt("Continue", 0));
            Assert.Equal(1, PlayerPrefs.GetInt("ShowLogo", 0));
            // Language=1, given on the continue line, selects this hint text.
            Assert.Equal("Зажмите \"F1\" для помощи", Pc.hint);
            Assert.Equal(saved, State());
            // Energy regains over the frames since the save, so it is only held between 44 and 45.
            Assert.InRange(Pc.energy, 44, 45);
            Assert.Empty(Host.errors);

            // A saved item whose prefab is gone is skipped, and the rest of the save still loads.
            string file = folder.Saves.Single();
            // Replacing the Note's name in the save text points that item at a prefab that does
            // not exist.
            File.WriteAllText(file, File.ReadAllText(file).Replace(">Note<", ">Renamed<"));
            Play.Lines("continue", "");
            // The expected state is the saved one with only ",Note" removed from the item list.
            Assert.Equal(saved.Replace(",Note", ""), State());
            Assert.Empty(Host.errors);

            // Picked up, carried through exits (each saves), then a fresh game continues in the
            // scene the last exit left, the diary in the order it had.
            Play.Start();
            Play.Lines("idle 2", "Use", "MouseX=-30");
            Play.Lines(Repeat("LeftShift w", 50));
            Leave("", "lab_02");
            // Task codes are taken in list order, not sorted, because the continue must keep that
            // order.
            string tasks = string.Join(",", Diary.tasks.Select(t => t.code));
            Leave("MouseX=60", "lab_03");
            Play.Lines("continue", "");
            // The player stands in lab_03, but the continue lands in lab_02.
            Assert.Equal("lab_02", Scene);
            Assert.Equal("Diary,Medkit", Held);
            Assert.Equal(tasks, string.Join(",", Diary.tasks.Select(t => t.code)));
        }

        [Fact]
        public void ContinueWithoutASaveFileSaysSoAndChangesNothing()
        {
            using UserFolder folder = new UserFolder();
            Play.Start();
            Play.Lines("idle 2", "Use");
            GameObject player = Player;
            // This continue finds no savedata.sav in the new HOME.
            Play.Lines("continue", "");
            Assert.Contains("No saved game to continue", Host.log);
            // Assert.Same proves the player object was not rebuilt.
            Assert.Same(player, Player);
            Assert.Equal("Diary,Medkit", Held);
            Assert.Equal(0, PlayerPrefs.GetInt("Continue", 0));
            Assert.Empty(Host.errors);
        }
    }
}
