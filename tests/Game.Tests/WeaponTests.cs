namespace Game.Tests
{
    /// <summary>The weapons: weapon items equipped from the Tab inventory, fired at the level.</summary>
    public class WeaponTests
    {
        static weapon_controller.Weapon W { get { return Wc.currentWeapon; } }

        // From the start, MouseX=-20/3 turns to yaw -20, past the items ahead and the armoury.
        const string Aim = "MouseX=-6.6666667";
        // The point 4 ahead at eye level then.
        static readonly Vector3 aimed = new Vector3(-1.3681f, 1.6f, 3.7588f);

        /// <summary>A point just inside the n-th texture drawn this frame, as a mouse token.</summary>
        static string Spot(Texture t, int n = 0)
        {
            Rect r = Host.gui.Where(g => g.texture == t).ElementAt(n).rect;
            return "mouse=" + (r.x + 10) + "," + (Screen.height - r.y - 10);
        }

        /// <summary>Opens the inventory, drags the item into weapon slot 1 (or 2), closes it and waits out the draw.</summary>
        static void Equip(Item item, int slot = 0)
        {
            Play.Lines("Tab", "");
            string to = Spot(Inv.cell_weapon, slot);
            Play.Lines(Spot(item.image) + " lmb", to + " lmb", to, "Tab", "idle 30");
        }

        /// <summary>A zombie that stands still, placed so that the part at offset from its root is at the point.</summary>
        static ZombieController Zombie(Vector3 at, Vector3 offset)
        {
            GameObject z = (GameObject)Object.Instantiate(Level.zombiePrefab, at - offset, Quaternion.identity);
            ZombieController zc = z.GetComponent<ZombieController>();
            zc.speed = zc.runSpeed = 0;
            return zc;
        }

        static int Count(string name)
        {
            return Object.FindObjectsOfType<Transform>().Count(t => t.name == name + "(Clone)");
        }

        [Fact]
        public void EquippingDrawsAndEOrScrollSwitchesButNotWhileReloading()
        {
            Play.Start();
            Item pistol = Give("Pistol"), knife = Give("Knife");
            Give("Ammo_9x19");
            Play.Lines("Tab", "");
            string slot = Spot(Inv.cell_weapon);
            Play.Lines(Spot(pistol.image) + " lmb", slot + " lmb", slot);
            Assert.Same(pistol, Inv.weapon.item);
            Assert.Equal("pistol", W.name);
            Assert.True(Wc.weapons[0].enabled);
            Assert.Equal("pistol_model(Clone)", Wc.currentModel.name);
            Assert.True(Wc.currentModel.GetComponent<Animation>().IsPlaying("Ready"));
            AudioSource holder = W.position.GetComponent<AudioSource>();
            Assert.True(holder.isPlaying && holder.clip == W.readySound);
            Play.Lines("Tab", "idle 30");
            Equip(knife, 1);
            Assert.Equal("knife", W.name);
            Assert.Single(Object.FindObjectsOfType<Animation>(), a => a.name.EndsWith("_model(Clone)"));

            Play.Lines("E", "idle 30");
            Assert.Equal("pistol", W.name);
            Play.Lines("E", "idle 30");
            Assert.Equal("knife", W.name);
            Play.Lines("Scroll=-1", "idle 30");
            Assert.Equal("pistol", W.name);
            Play.Lines("Scroll=1", "idle 30");
            Assert.Equal("knife", W.name);
            Play.Lines("Scroll=1", "idle 30");
            Assert.Equal("pistol", W.name);

            Play.Lines("Fire", "", "Reload", "E", "Scroll=1");
            Assert.Equal("pistol", W.name);
            Assert.Equal(11, W.clipSize);
            Play.Lines("idle 80", "E", "idle 30");
            Assert.Equal("knife", W.name);

            // Dragging the knife out of its slot puts it away.
            Play.Lines("Tab", "");
            string out2 = Spot(Inv.cell_weapon, 1);
            Play.Lines(out2 + " lmb", "mouse=700,300 lmb", "mouse=700,300", "Tab", "");
            Assert.Null(W);
            Assert.False(Wc.weapons[3].enabled);
            Assert.Equal(0, Object.FindObjectsOfType<Animation>().Count(a => a.name.EndsWith("_model(Clone)")));
            Assert.Empty(Host.errors);
        }

        [Fact]
        public void PistolFiresOncePerPressRifleWhileHeldOnlyWhenReady()
        {
            Play.Start();
            Equip(Give("Pistol"));
            Play.Lines(Aim, "Fire", "Fire", "Fire", "Fire");
            Assert.Equal(11, W.clipSize);
            Assert.True(Wc.currentModel.GetComponent<Animation>().IsPlaying("Fire"));
            Transform muzzle = Wc.currentModel.transform.Find("Muzzle");
            Assert.Equal("muzzle_flash(Clone)", muzzle.GetChild(0).name);
            Assert.Equal(W.fireSound, W.position.GetComponent<AudioSource>().clip);

            // Not with the inventory open, nor paused.
            Play.Lines("idle 10", "Tab", "Fire", "Tab", "");
            Assert.Equal(11, W.clipSize);
            Play.Lines("Escape", "Fire", "Escape", "Fire");
            Assert.Equal(10, W.clipSize);

            // The MP5 fires every frame Fire is held, but not while it is being drawn.
            Item mp5 = Give("MP5");
            Play.Lines("idle 10", "Tab", "");
            string slot = Spot(Inv.cell_weapon, 1);
            Play.Lines(Spot(mp5.image) + " lmb", slot + " lmb", slot, "Tab", "Fire", "Fire");
            Assert.Equal("mp5", W.name);
            Assert.Equal(30, W.clipSize);
            Play.Lines("idle 30", "Fire", "Fire", "Fire", "Fire", "Fire", "");
            Assert.Equal(25, W.clipSize);
            Assert.Empty(Host.errors);
        }

        [Fact]
        public void ShotsDamageZombiePartsAndMarkOtherSurfaces()
        {
            Play.Start();
            Equip(Give("Pistol"));
            Play.Lines(Aim, "idle 5");
            // Pistol damage 20: head x5, body x1, hand /4, leg /2; each hit bleeds.
            var parts = new[] { (new Vector3(0, 0.7f, 0), 0), (new Vector3(0, 0.2f, 0), 80), (new Vector3(0.35f, 0.2f, 0), 95), (new Vector3(0.15f, -0.5f, 0), 90) };
            foreach (var (offset, health) in parts)
            {
                ZombieController z = Zombie(aimed, offset);
                Play.Lines("", "Fire", "idle 3");
                Assert.Equal(health, z.health);
                Object.Destroy(z.gameObject);
            }
            Assert.Equal(4, Count("blood"));
            Assert.Equal(0, Count("dirt"));

            // The crate (MouseX=-20 from the start) gets dirt and a mark, and is pushed.
            Play.Lines("MouseX=-13.333333", "idle 5", "Fire", "");
            Assert.Equal(1, Count("dirt"));
            Assert.Equal("bullet_mark(Clone)", Level.crate.transform.GetChild(0).name);
            Vector3 was = Level.crate.transform.position;
            Play.Lines("idle 5");
            Assert.True(Level.crate.transform.position.x < was.x - 0.05f);
            Level.crate.tag = "nomarks";
            Play.Lines("Fire", "idle 3");
            Assert.Equal(1, Count("dirt"));
            Assert.Equal(1, Level.crate.transform.childCount);
            Assert.Equal(4, Count("blood"));
            Assert.Empty(Host.errors);
        }

        [Fact]
        public void KnifeHurtsZombiesNearItsMuzzleWithoutRounds()
        {
            Play.Start();
            Equip(Give("Knife"));
            Play.Lines(Aim, "idle 5");
            // Its head 2.4 ahead is out of reach; 1.2 ahead it is within 1 of the knife's Muzzle.
            ZombieController far = Zombie(new Vector3(aimed.x * 0.6f, 1.6f, aimed.z * 0.6f), new Vector3(0, 0.7f, 0));
            Play.Lines("Fire", "idle 30");
            Assert.Equal(100, far.health);
            Object.Destroy(far.gameObject);
            Vector3 near = new Vector3(aimed.x * 0.3f, 1.6f, aimed.z * 0.3f);
            ZombieController z = Zombie(near, new Vector3(0, 0.7f, 0));
            Play.Lines("Fire", "");
            Assert.Equal(100 - 30 * 5, z.health);
            Assert.Equal(1, Count("blood"));
            Assert.Equal(1, W.clipSize);
            Assert.True(W.itemAsoc.item_health < 100);
            Assert.Empty(Host.errors);
        }

        [Fact]
        public void ShotsWearTheWeaponUntilItBreaks()
        {
            Play.Start();
            Random.InitState(7);
            Item m1911 = Give("M1911_worn");
            Give("Ammo_45");
            Equip(m1911);
            Play.Lines(Aim);
            float health = m1911.item_health;
            Play.Lines("Fire", "idle 3");
            Assert.InRange(m1911.item_health, health - 0.2f, health - 0.02f);
            for (int i = 0; i < 20 && m1911.item_health > 0; i++) Play.Lines("Fire", "idle 3");
            Assert.Equal(0, m1911.item_health);
            int clip = W.clipSize;
            Play.Lines("Fire", "");
            Assert.Equal(clip, W.clipSize);
            Assert.Contains(Host.gui, g => g.text == Strings.weaponBroken);
            Play.Lines("idle 105");
            Assert.DoesNotContain(Host.gui, g => g.text == Strings.weaponBroken);
            Assert.Empty(Host.errors);
        }

        [Fact]
        public void ReloadLoadsFromTheAmmoStacksAfterItsAnimation()
        {
            Play.Start();
            Ammo stack = (Ammo)Give("Ammo_45");
            Give("Ammo_9x19");
            Equip(Give("M1911"));
            Assert.Equal("7/14", W.clipSize + "/" + W.clips);
            Play.Lines(Aim, "Fire", "idle 3", "Fire", "idle 3", "Reload");
            Assert.True(Wc.currentModel.GetComponent<Animation>().IsPlaying("Reload"));
            Play.Lines("idle 70");
            Assert.Equal(5, W.clipSize);
            Play.Lines("idle 10");
            Assert.Equal("7/12", W.clipSize + "/" + W.clips);
            Assert.Equal(12, stack.size);

            // An empty clip reloads by itself; the stack it empties is destroyed.
            for (int i = 0; i < 7; i++) Play.Lines("Fire", "idle 3");
            Play.Lines("idle 10");
            Assert.True(Wc.currentModel.GetComponent<Animation>().IsPlaying("ReloadEmpty"));
            Play.Lines("idle 100");
            Assert.Equal("7/5", W.clipSize + "/" + W.clips);
            for (int i = 0; i < 7; i++) Play.Lines("Fire", "idle 3");
            Play.Lines("idle 115");
            Assert.Equal("5/0", W.clipSize + "/" + W.clips);
            Assert.True(stack == null);

            // With no ammunition nothing loads, until some is in the inventory: clips sums the stacks.
            for (int i = 0; i < 5; i++) Play.Lines("Fire", "idle 3");
            Play.Lines("Reload", "idle 120");
            Assert.Equal("0/0", W.clipSize + "/" + W.clips);
            Ammo a = (Ammo)Give("Ammo_45"), b = (Ammo)Give("Ammo_45");
            Play.Lines("");
            Assert.Equal("0/28", W.clipSize + "/" + W.clips);
            Play.Lines("idle 105");
            Assert.Equal("7/21", W.clipSize + "/" + W.clips);
            Assert.Equal("7 14", a.size + " " + b.size);

            // A stack smaller than the reload pays what it holds and the next one the rest.
            for (int i = 0; i < 3; i++) Play.Lines("Fire", "idle 3");
            Play.Lines("Reload", "idle 105");
            Assert.Equal(4, a.size);
            for (int i = 0; i < 7; i++) Play.Lines("Fire", "idle 3");
            Play.Lines("idle 115");
            Assert.Equal("7/11", W.clipSize + "/" + W.clips);
            Assert.True(a == null);

            // Ammunition gone before the reload ends leaves the gun free to fire and switch.
            Play.Lines("Fire", "idle 3", "Reload");
            Inv.destroyItem(b);
            Play.Lines("idle 80", "Fire", "");
            Assert.Equal(5, W.clipSize);
            Assert.True(Wc.canChange);
            Assert.Empty(Host.errors);
        }

        [Fact]
        public void ShotgunLoadsShellByShellUntilFire()
        {
            Play.Start();
            Random.InitState(3);
            Ammo shells = (Ammo)Give("Ammo_12");
            Equip(Give("Shotgun"));
            // Eight pellets a shot spread over the crate; a press two frames after a shot is too soon.
            Play.Lines("MouseX=-13.333333", "idle 5", "Fire", "", "Fire", "idle 10", "Fire", "idle 10");
            Assert.Equal(16, Count("dirt"));
            Play.Lines("Fire", "idle 10", "Fire", "idle 10");
            Assert.Equal("2/12", W.clipSize + "/" + W.clips);
            Play.Lines("Reload", "idle 2");
            Assert.True(Wc.currentModel.GetComponent<Animation>().IsPlaying("ClipIn"));
            Assert.Equal("3/11", W.clipSize + "/" + W.clips);
            Play.Lines("idle 20");
            Assert.Equal(4, W.clipSize);
            Play.Lines("Fire", "idle 50");
            Assert.Equal("4/10", W.clipSize + "/" + W.clips);
            Assert.Equal(10, shells.size);
            Assert.False(W.reloading);
            Play.Lines("Fire", "");
            Assert.Equal(3, W.clipSize);
            Assert.Empty(Host.errors);
        }

        [Fact]
        public void GrenadesAreThrownThenTheNextWeaponIsDrawn()
        {
            Play.Start();
            Item first = Give("Grenade"), spare = Give("Grenade");
            Equip(Give("Pistol"), 1);
            Equip(first);
            Assert.Equal("grenade 1/1", W.name + " " + W.clipSize + "/" + W.clips);
            // No switch while the throw plays.
            Play.Lines(Aim, "Fire", "idle 30", "E", "idle 39");
            Assert.Equal("grenade", W.name);
            Assert.Equal(0, Count("grenade_thrown"));
            Play.Lines("idle 5");
            Transform thrown = Object.FindObjectsOfType<GrenadeThrower>().Single().transform;
            Vector3 goal = Wc.currentModel.transform.Find("Goal   1").position;
            Assert.True(Vector3.Distance(goal, thrown.position) < 0.6f);
            Vector3 v = thrown.GetComponent<Rigidbody>().velocity;
            Assert.True(v.magnitude > 10 && Vector3.Dot(v.normalized, Level.player.transform.forward) > 0.9f);

            // The spare loads once the throw ends; the thrown one blows up after its 3 s.
            Play.Lines("idle 30");
            Assert.Equal("grenade 1/0", W.name + " " + W.clipSize + "/" + W.clips);
            Assert.True(spare == null);
            Play.Lines("idle 125");
            Assert.Equal(0, Count("grenade_thrown"));
            Assert.Equal(1, Count("explosion"));

            // The last one thrown, the slot is emptied and the pistol drawn.
            Play.Lines("Fire", "idle 110");
            Assert.True(first == null);
            Assert.Null(Inv.weapon);
            Assert.False(Wc.weapons[7].enabled);
            Assert.Equal("pistol", W.name);

            // With room for three, each missing grenade is loaded and paid for one at a time.
            Wc.weapons[7].maxClipSize = 3;
            for (int i = 0; i < 3; i++) Give("Grenade");
            Play.Lines("idle 30");
            Equip(Give("Grenade"));
            Play.Lines("Reload", "idle 20");
            Assert.Equal("grenade 3/1", W.name + " " + W.clipSize + "/" + W.clips);
            Assert.Empty(Host.errors);
        }

        [Fact]
        public void SniperAimsAndTheScreenShowsCounterAndCrosshair()
        {
            Play.Start();
            Give("Ammo_556");
            Equip(Give("AssaultRifle"));
            Camera main = Camera.main;
            Camera weapon = GameObject.FindGameObjectWithTag("WeaponCamera").GetComponent<Camera>();
            // The medkit ahead is under the crosshair, which hides it.
            Assert.Contains(Host.gui, g => g.text == "30/30");
            Assert.DoesNotContain(Host.gui, g => g.texture == Wc.crosshair);
            Play.Lines(Aim, "Aim", "Aim", "Aim", "Aim", "Aim", "Aim", "Aim", "Aim Fire", "Aim Fire", "Aim Fire");
            Assert.InRange(main.fieldOfView, 15, 15.1f);
            Assert.False(weapon.enabled);
            Assert.Equal(29, W.clipSize);
            Assert.Contains(Host.gui, g => g.texture == Wc.crosshair);
            Play.Lines("idle 10");
            Assert.InRange(main.fieldOfView, 59.9f, 60);
            Assert.True(weapon.enabled);
            Assert.Contains(Host.gui, g => g.text == "29/30");

            Equip(Give("Knife"), 1);
            Assert.Contains(Host.gui, g => g.text == "-/-");
            Play.Lines("Aim", "Aim");
            Assert.InRange(main.fieldOfView, 59.9f, 60);

            // Switching away while aiming gives the view and the weapon camera back.
            Play.Lines("E", "idle 30", "Aim", "Aim", "Aim", "Aim", "Aim E", "Aim");
            Assert.Equal("knife", W.name);
            Assert.InRange(main.fieldOfView, 59.9f, 60);
            Assert.True(weapon.enabled);
            Assert.Empty(Host.errors);
        }
    }
}
