/*
 * Checks PlayerController frame by frame: per-frame stat changes, damage through worn armour, the
 * death sequence, Use on doors and items, timed hints and the F1 help. The numbers in the asserts
 * are per-frame rates. When idle, fulness falls by 0.005 while hp rises by 0.01 and energy by
 * 0.15. Out-of-range stats are pulled back into 0..100 on the next frame. The damage test seeds
 * Random before hitting the player and asserts wear only within a range.
 */
namespace Game.Tests
{
    /// <summary>PlayerController: stats over time, damage and death, look and use, hints and help.</summary>
    public class PlayerTests
    {
        [Fact]
        public void StatsDrainRecoverAndStayInRange()
        {
            Play.Start();
            Pc.hp = 50;
            Pc.energy = 50;
            Play.Lines("idle 10");
            // Worked number: ten idle frames take fulness from 100 to 99.95, hp from 50 to 50.1
            // and energy from 50 to 51.5.
            Assert.Equal(100 - 10 * 0.005f, Pc.fulness, 3);
            Assert.Equal(50 + 10 * 0.01f, Pc.hp, 2);
            Assert.Equal(50 + 10 * 0.15f, Pc.energy, 3);

            // Walking gains 0.025 a step, running spends 10 a second (0.2 a frame) until none is
            // left and the player walks, a disabled controller gains 0.15.
            Transform p = Level.player.transform;
            // This first step is not measured, so the four that follow start from a player already
            // walking.
            Play.Lines("w");
            float e = Pc.energy, z = p.position.z;
            Play.Lines("w", "w", "w", "w");
            Assert.Equal(e + 4 * 0.025f, Pc.energy, 3);
            // This is the distance per walking frame. It is used below to show that running with
            // no energy moves at walking pace.
            float walk = (p.position.z - z) / 4;
            Play.Lines("w LeftShift");
            e = Pc.energy;
            Play.Lines("w LeftShift", "w LeftShift");
            // Worked number: two run frames cost 2 × 0.2 = 0.4 energy.
            Assert.Equal(e - 2 * 0.2f, Pc.energy, 3);
            Pc.energy = 0;
            z = p.position.z;
            Play.Lines("w LeftShift");
            // Energy stays at 0 rather than going negative, and the frame covers the walking
            // distance.
            Assert.Equal(0, Pc.energy);
            Assert.Equal(walk, p.position.z - z, 3);
            // With the controller disabled, the run keys have no effect, and energy regains at the
            // idle rate.
            Level.player.GetComponent<FirstPersonController>().enabled = false;
            e = Pc.energy;
            Play.Lines("w LeftShift", "w LeftShift");
            Assert.Equal(e + 2 * 0.15f, Pc.energy, 3);

            Pc.hp = 150;
            Pc.energy = 150;
            Pc.fulness = -5;
            // One frame pulls all three stats back into 0..100.
            Play.Lines("idle 1");
            Assert.Equal(100, Pc.hp);
            Assert.Equal(100, Pc.energy);
            Assert.Equal(0, Pc.fulness);
            Pc.fulness = 130;
            Play.Lines("idle 1");
            Assert.Equal(100, Pc.fulness);
            Assert.Empty(Host.errors);
        }

        [Fact]
        public void DamageGoesThroughArmourAndDeathRunsOnce()
        {
            Play.Start();
            Play.Lines("idle 1");
            Random.InitState(3);
            // With no armour worn, the full 10 comes off hp: 100 becomes 90.
            Pc.applyDamage(10);
            Assert.Equal(90, Pc.hp, 3);
            Assert.Contains(Pc.hitSound, Host.clipsAtPoint);
            Play.Lines("");   // the screen flashes red, then fades
            // Single shows the blood overlay is drawn once. Fifty frames later its alpha has
            // reached 0 or below.
            Assert.Equal(0.49f, Host.gui.Single(g => g.texture == Pc.blood).color.a, 3);
            Play.Lines("idle 50");
            Assert.True(Host.gui.Single(g => g.texture == Pc.blood).color.a <= 0);
            float hp = Pc.hp;

            // Armour strength 2 at 50% and a helmet of strength 1 at 100% halve the damage and wear.
            Armor armor = (Armor)Make("Armor_1");
            Armor helmet = (Armor)Make("Helmet_1");
            Inv.enableItem(armor);
            Inv.enableItem(helmet);
            armor.item_health = 50;
            Pc.applyDamage(10);
            // Worked number: 2 × 0.5 + 1 × 1 = 2, so 10 / 2 = 5 hp is lost.
            Assert.Equal(hp - 5, Pc.hp, 3);
            // Wear is only bounded, between 0.5 and 2.5 per piece, not fixed.
            Assert.InRange(armor.item_health, 50 - 2.5f, 50 - 0.5f);
            Assert.InRange(helmet.item_health, 100 - 2.5f, 100 - 0.5f);

            // Worn pieces adding up to less than 1 count as 1, never as more damage; wear stops at 0.
            armor.item_health = 20;
            helmet.item_health = 0;
            Pc.applyDamage(10);
            // Worked number: 2 × 0.2 + 1 × 0 = 0.4, which counts as 1, so the full 10 is lost, for
            // 15 below the saved hp.
            Assert.Equal(hp - 15, Pc.hp, 3);
            Assert.Equal(0, helmet.item_health);

            // Two killing blows in a row. The single Rigidbody on the camera below shows the death
            // set-up ran once.
            Pc.applyDamage(100);
            Pc.applyDamage(100);
            Play.Lines("idle 1");
            // hp stops at 0 rather than going negative.
            Assert.Equal(0, Pc.hp);
            Assert.Single(Camera.main.gameObject.GetComponents<Rigidbody>());
            Assert.NotNull(Camera.main.gameObject.GetComponent<BoxCollider>());
            Assert.False(Level.player.GetComponent<FirstPersonController>().enabled);
            Assert.False(Level.player.GetComponent<weapon_controller>().enabled);
            Assert.False(Inv.enabled);
            Assert.False(Level.player.GetComponent<HUD>().enabled);
            Assert.False(Level.player.GetComponent<PlayerDiary>().enabled);
            Assert.True(Cursor.visible);
            Assert.Equal(CursorLockMode.None, Cursor.lockState);
            PauseMenu pause = Level.player.GetComponent<PauseMenu>();
            // 148 frames later the pause menu is still off. The next frame opens it as the
            // game-over screen.
            Play.Lines("idle 148");
            Assert.False(pause.enabled);
            Play.Lines("idle 1");
            Assert.True(pause.enabled);
            Assert.Equal(PauseMenu.PauseMenuType.GameOverScreen, pause.type);
            Assert.Empty(Host.errors);
        }

        [Fact]
        public void UseOnADoorCallsItsActionAndALockedDoorShowsItsIcon()
        {
            Play.Start();
            lab_door door = Level.door.GetComponent<lab_door>();
            // The player is placed just in front of the door. After two frames the use icon shows
            // the door is in sight.
            Level.player.transform.position = new Vector3(0, 0.9f, 8.5f);
            Play.Lines("idle 2");
            Assert.True(Drawn(Pc.useButton));
            Play.Lines("Use");
            Assert.True(door.opened);

            door.opened = false;
            // A locked door that opens by key shows the key icon. With unlockByKey cleared it
            // shows the plain locked icon instead.
            door.locked = true;
            Play.Lines("idle 2");
            Assert.True(Drawn(Pc.lockedKeyButton) && Shown("Locked"));
            door.unlockByKey = false;
            Play.Lines("idle 2");
            Assert.True(Drawn(Pc.lockedButton) && !Drawn(Pc.lockedKeyButton) && Shown("Locked"));
            Assert.Empty(Host.errors);
        }

        [Fact]
        public void UsePicksUpItemsUnlessTheInventoryIsFullAndEatsOthersOnSight()
        {
            Play.Start();
            GameObject medkit = Level.items[0];
            Play.Lines("Use");
            // The backpack starts with the Diary. The medkit in view joins it, and its object is
            // deactivated rather than destroyed.
            Assert.Equal(new[] { "Diary", "Medkit" }, Inv.getItems().Select(i => i.item_name).ToArray());
            Assert.False(medkit.activeInHierarchy);
            Assert.Contains(Inv.pickup_sound, Host.clipsAtPoint);

            // Nothing under the crosshair: Use does nothing.
            Play.Lines("MouseX=-15", "Use", "idle 1");
            Assert.Equal(2, Inv.getItems().Count);
            Assert.False(Inv.opened || Drawn(Pc.useButton));

            // The candy is not for the inventory: it is eaten as soon as it is seen.
            Pc.fulness = 50;
            Play.Lines("MouseX=-30", "idle 1");
            Assert.True(Level.candy == null);
            // Worked number: 50 + 30 = 80 fulness, and the candy object is destroyed.
            Assert.Equal(80, Pc.fulness, 1);
            Assert.Equal(2, Inv.getItems().Count);

            // A full inventory leaves the pistol where it lies.
            Play.Lines("MouseX=45");
            for (int i = 0; i < 10; i++) Play.Lines("w");
            // Each filler is added until addItem returns false, so the backpack ends full whatever
            // room the items take.
            foreach (string filler in new[] { "Katana", "Pills" }) while (Inv.addItem(Make(filler), -1, -1)) { }
            int count = Inv.getItemCount();
            Play.Lines("Use");
            Assert.True(Level.items[1].activeInHierarchy);
            Assert.Equal(count, Inv.getItemCount());
            // The refused pickup leaves the pistol active and sets the inventory-full hint.
            Assert.Equal(Strings.inventoryFull, Pc.hint);
            Assert.Empty(Host.errors);
        }

        [Fact]
        public void HintsShowForTheirStepsTheDummyClearsThemAndF1ShowsHelp()
        {
            Play.Start();
            // The help hint is still shown after 199 idle frames and gone after one more.
            Play.Lines("idle 199");
            Assert.True(Shown(Strings.help));
            Play.Lines("idle 1");
            Assert.False(Shown(Strings.help));

            // A 100-frame hint would still be up, but setting a task hides it on the next frame.
            Pc.ShowHint("Look out", 100);
            Play.Lines("idle 1");
            Assert.True(Shown("Look out"));
            Pc.task = "Find the lab";
            Play.Lines("idle 1");
            Assert.False(Shown("Look out"));

            // Walking into the Dummy clears the hint.
            Level.player.transform.position = new Vector3(-2.5f, 0.9f, 7);
            for (int i = 0; i < 10; i++) Play.Lines("a");
            Assert.Equal("", Pc.hint);
            Assert.True(Level.dummy == null);

            // Help is drawn while F1 is held over two frames, and is gone two frames after
            // release.
            Play.Lines("F1", "F1");
            Assert.True(Drawn(Pc.helpEng));
            Play.Lines("idle 1", "idle 1");
            Assert.False(Drawn(Pc.helpEng));
            // Language 1 switches the help image to helpRus.
            PlayerPrefs.SetInt("Language", 1);
            Play.Lines("F1", "F1");
            Assert.True(Drawn(Pc.helpRus));

            // Not while the inventory is open or time stands still.
            Play.Lines("Tab", "F1", "F1");
            Assert.False(Pc.showHelp);
            Play.Lines("Tab");
            // Time stopped by hand also blocks the help.
            Time.timeScale = 0;
            Play.Lines("F1", "F1");
            Assert.False(Pc.showHelp);
            Assert.Empty(Host.errors);
        }

        [Fact]
        public void EscapeDoesNotLeaveTheLoadingScreen()
        {
            Play.Start();
            PauseMenu pause = Level.player.GetComponent<PauseMenu>();
            // Show opens the loading screen directly, without a level exit.
            pause.Show(PauseMenu.PauseMenuType.LoadingScreen);
            Play.Lines("idle 1", "Escape");
            // The Escape leaves the loading screen enabled.
            Assert.True(pause.enabled);
            Assert.Empty(Host.errors);
        }
    }
}
