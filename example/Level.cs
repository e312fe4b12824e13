// The host's part: what the editor's scenes and prefabs would hold, built in code. Setup makes the
// project settings (build list, layers), the item, weapon, zombie and player prefabs, and registers
// what each scene holds; Start loads the first level. Art is a blank placeholder.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.Utility;
using WT = weapon_controller.weaponType;

namespace Example
{
    public static partial class Level
    {
        // Prefabs.
        public static GameObject playerPrefab, zombiePrefab, zombie2Prefab, muzzlePrefab, bloodPrefab, grenadePrefab, explosionPrefab;
        /// <summary>
        /// Keyed by item name: MakeItem fills it, Setup empties it, and Pick, Place and the doors'
        /// key lookups read it by the same names. An unknown name throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        // Layers and masks. Zombie roots and zombie parts have their own layers, so that weapon rays
        // reach the tagged parts and a zombie's own ray from its head reaches the player.
        public static int playerLayer, ignoreLayer, zombieLayer, partLayer;
        // What the last loaded scene holds (lab_01, or 0_menu for splash, fade, menuSound).
        public static GameObject player, floor, start, intro, storage, trader, doorFrame, door, zombie, zombie2, hint;
        /// <summary>
        /// Set only by Menu, when 0_menu loads.
        /// </summary>
        public static GameObject splash, fade, menuSound;
        /// <summary>
        /// The lab_01 items lying ahead of the start. Fill empties it on every scene load and Lab01
        /// refills it, so after any other scene it stays empty.
        /// </summary>
        public static List<GameObject> items = new List<GameObject>();

        /// <summary>
        /// The order of steps matters: the layer indices must be read before MakeZombies and
        /// MakePlayer build their masks. MakeItems must come before MakePlayer, whose inventory
        /// takes prefabs["Diary"] and whose GameBase copies every prefab. MakeEffects must come
        /// before FireEffect and MakePlayer, which use explosionPrefab, the grenade, muzzle and
        /// blood prefabs.
        /// </summary>
        public static void Setup()
        {
            Host.Reset();
            // This order fixes each scene's build index, and Continue loads a scene by that
            // number: 0_menu is 0, lab_01 is 1 and island_02 is 7.
            Host.scenes.AddRange(new[] { "0_menu", "lab_01", "lab_02", "lab_03", "lab_04", "lab_04_02", "lab_05", "island_02" });
            // Drops the entries of an earlier Setup so that only this run's prefabs are listed,
            // and so GameBase copies only them.
            prefabs.Clear();
            // These four indices feed the bit masks of the player, its weapons and the zombies, so
            // they are read once here before any of them is built.
            playerLayer = LayerMask.NameToLayer("Player");
            ignoreLayer = LayerMask.NameToLayer("PlayerIgnore");
            zombieLayer = LayerMask.NameToLayer("Zombie");
            partLayer = LayerMask.NameToLayer("ZombiePart");
            MakeItems();
            MakeEffects();
            FireEffect();
            MakeZombies();
            MakePlayer();
            // From now on every scene load runs Fill with the loaded scene's name; this is how
            // each scene gets its objects.
            SceneManager.sceneLoaded += (scene, mode) => Fill(scene.name);
        }

        /// <summary>Setup, then loads a scene (the first level by default) as the game would.</summary>
        public static void Start(string scene = "lab_01")
        {
            Setup();
            // Fill runs from the sceneLoaded handler Setup added. Unity completes LoadScene on a
            // later frame, so the host steps one frame before the scene is in place.
            SceneManager.LoadScene(scene);
            Host.Frame();
        }

        // ---- helpers ----

        /// <summary>A blank texture; a named one shows in the example's gui line when drawn.</summary>
        public static Texture2D Tex(int w = 1, int h = 1, string name = "") { Texture2D t = new Texture2D(w, h); t.name = name; return t; }

        public static AudioClip Clip(string name, float seconds = 0.5f)
        {
            // A mono clip at 44100 Hz whose sample count is the length times the rate, truncated:
            // the default 0.5 s gives 22050 samples and Clip("soundtrack", 60) gives 2646000.
            return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
        }

        /// <summary>
        /// Places the new object relative to its parent: the local position and an identity local
        /// rotation are set after parenting, so they override whatever SetParent kept.
        /// </summary>
        static GameObject Child(GameObject parent, string name, Vector3 localPosition)
        {
            GameObject g = new GameObject(name);
            g.transform.SetParent(parent.transform);
            g.transform.localPosition = localPosition;
            g.transform.localRotation = Quaternion.identity;
            return g;
        }

        /// <summary>
        /// The collider keeps its default centre, so it sits on the object's origin. It is returned
        /// so that callers can make it a trigger or resize it.
        /// </summary>
        static BoxCollider Box(GameObject g, Vector3 size)
        {
            BoxCollider box = g.AddComponent<BoxCollider>();
            box.size = size;
            return box;
        }

        static void AddClip(Animation anim, string name, float length)
        {
            // An empty clip holding only a name and a length, registered under that same name so
            // that a lookup by name finds it.
            AnimationClip clip = new AnimationClip();
            clip.name = name;
            clip.length = length;
            anim.AddClip(clip, name);
        }

        static GameObject Place(GameObject prefab, Vector3 position)
        {
            // No rotation, so every placed object faces +z like the prefab itself.
            return (GameObject)Object.Instantiate(prefab, position, Quaternion.identity);
        }

        // ---- items ----

        static T MakeItem<T>(string name, Item.ItemType type, int w, int h, int cost) where T : Item
        {
            // Every item gets a 0.4 box collider, its own prefab as self and the same text in both
            // language fields; Candy's description, for example, is "A Candy.".
            GameObject g = Host.Prefab(name);
            Box(g, new Vector3(0.4f, 0.4f, 0.4f));
            T item = g.AddComponent<T>();
            item.self = g;
            item.item_name = name;
            item.item_name_en = name;
            item.item_description = item.item_description_en = "A " + name + ".";
            item.type = type;
            item.w = w;
            item.h = h;
            item.cost = cost;
            item.image = Tex(64, 64, name);
            // A later call with the same name replaces the entry, so the last prefab made under a
            // name is the one Pick and Place use.
            prefabs[name] = g;
            return item;
        }

        static void MakeWeapon<T>(string name, int w, int h, int cost, float damage) where T : WeaponItem
        {
            T item = MakeItem<T>(name, Item.ItemType.Weapon, w, h, cost);
            item.weaponDamage = damage;
            // Every weapon gets the same reliability; only the damage differs.
            item.weaponReliability = 10;
        }

        /// <summary>
        /// Every ammunition item is 1x1 and costs 10; size is the count it carries, so Ammo_45
        /// holds 14.
        /// </summary>
        static void MakeAmmo(string name, Item.AmmoType ammoType, int size)
        {
            Ammo ammo = MakeItem<Ammo>(name, Item.ItemType.Ammo, 1, 1, 10);
            ammo.ammoType = ammoType;
            ammo.size = size;
        }

        static void MakeItems()
        {
            // The names given here are the keys used by Pick, Place and the doors' key lookups.
            MakeItem<medkit>("Medkit", Item.ItemType.Usable, 1, 1, 50);
            MakeItem<pills>("Pills", Item.ItemType.Usable, 1, 1, 20);
            MakeItem<candy>("Candy", Item.ItemType.Usable, 1, 1, 10);
            MakeItem<canteen>("Canteen", Item.ItemType.Usable, 1, 2, 15);
            note n = MakeItem<note>("Note", Item.ItemType.Other, 1, 1, 0);
            n.note_text = n.note_text_en = "The lab is closed. Do not go down.";
            // The Diary is the item the player starts with; MakePlayer puts it in the inventory.
            MakeItem<diary>("Diary", Item.ItemType.Other, 2, 2, 0).diaryOpen = Clip("diary_open");
            MakeItem<blue_card>("BlueCard", Item.ItemType.Other, 1, 1, 0);
            armor_1 armor = MakeItem<armor_1>("Armor_1", Item.ItemType.Armor, 2, 2, 150);
            armor.armorStrength = 2;
            armor.armorReliability = 4;
            helmet_1 helmet = MakeItem<helmet_1>("Helmet_1", Item.ItemType.Helmet, 2, 2, 80);
            helmet.armorStrength = 1;
            helmet.armorReliability = 4;
            MakeAmmo("Ammo_9x19", Item.AmmoType.a9_19mm, 30);
            MakeAmmo("Ammo_45", Item.AmmoType.a45mm, 14);
            // a5_45mm is the ammunition type of the ak47 entry in Weapons, so this box feeds the
            // AK47.
            MakeAmmo("Ammo_545", Item.AmmoType.a5_45mm, 30);
            MakeAmmo("Ammo_556", Item.AmmoType.a5_56mm, 30);
            // a28mm is the shotgun entry's ammunition type, so this box feeds the shotgun.
            MakeAmmo("Ammo_12", Item.AmmoType.a28mm, 12);
            // The grenade is an ammunition item of type grenade with size 1, matching the grenade
            // entry in Weapons, which holds one per clip.
            grenade g = MakeItem<grenade>("Grenade", Item.ItemType.Ammo, 1, 1, 40);
            g.ammoType = Item.AmmoType.grenade;
            g.size = 1;
            MakeWeapon<pistol>("Pistol", 2, 2, 100, 20);
            MakeWeapon<assault_rifle>("AssaultRifle", 4, 2, 300, 25);
            MakeWeapon<shotgun>("Shotgun", 4, 2, 250, 16);
            MakeWeapon<knife>("Knife", 1, 2, 30, 30);
            MakeWeapon<ak47>("AK47", 4, 2, 300, 30);
            MakeWeapon<m1911>("M1911", 2, 2, 120, 25);
            MakeWeapon<mp5>("MP5", 3, 2, 200, 18);
            MakeWeapon<katana>("Katana", 1, 4, 150, 50);
            MakeWeapon<wrench>("Wrench", 1, 3, 20, 25);
            MakeWeapon<knife_2>("Knife_2", 1, 2, 40, 35);
        }

        // ---- effects: muzzle flash, blood, thrown grenade and its explosion ----

        static void MakeEffects()
        {
            muzzlePrefab = Host.Prefab("muzzle_flash");
            bloodPrefab = Host.Prefab("blood");
            explosionPrefab = Host.Prefab("explosion");
            // FireEffect later takes this AudioSource and gives it the looping fire clip, so it
            // has to exist before FireEffect runs.
            explosionPrefab.AddComponent<AudioSource>();
            grenadePrefab = Host.Prefab("grenade_thrown");
            Box(grenadePrefab, new Vector3(0.1f, 0.1f, 0.1f));
            grenadePrefab.AddComponent<Rigidbody>();
            // A thrown grenade carries the explosion prefab as its effect, and FireEffect later
            // adds the burning parts to that same prefab.
            grenadePrefab.AddComponent<GrenadeThrower>().effect = explosionPrefab;
        }

        // ---- weapons: the player's weapon_controller entries and their models ----

        static GameObject Model(string name, bool grenade)
        {
            // Each weapon model has an AudioSource and an Animation holding five named clips. A
            // grenade's Fire clip lasts 2.0 s and a gun's 0.2 s.
            GameObject m = Host.Prefab(name + "_model");
            m.AddComponent<AudioSource>();
            Animation anim = m.AddComponent<Animation>();
            AddClip(anim, "Ready", 0.5f);
            AddClip(anim, "Fire", grenade ? 2.0f : 0.2f);
            AddClip(anim, "Reload", 1.5f);
            AddClip(anim, "ReloadEmpty", 2.0f);
            AddClip(anim, "ClipIn", 0.4f);
            // Grenade models get a child under this exact name and every other model a Muzzle.
            // Both sit half a unit ahead of the model and 0.05 above it.
            Child(m, grenade ? "Goal   1" : "Muzzle", new Vector3(0, 0.05f, 0.5f));
            return m;
        }

        static weapon_controller.Weapon Entry(string name, WT type, Item.AmmoType ammo, int clip, float fireRate, Transform holder)
        {
            weapon_controller.Weapon w = new weapon_controller.Weapon();
            w.name = name;
            w.type = type;
            w.ammoType = ammo;
            w.model = Model(name, type == WT.grenade);
            // For a grenade entry the thrown-grenade prefab takes the muzzle-flash slot; every
            // other entry gets the flash.
            w.muzzle = type == WT.grenade ? grenadePrefab : muzzlePrefab;
            // The holder serves as both the position and the parent of every entry.
            w.position = holder;
            w.parent = holder;
            w.fireSound = Clip(name + "_fire", 0.3f);
            w.reloadSound = Clip(name + "_reload", 1.0f);
            w.readySound = Clip(name + "_ready", 0.3f);
            w.fireRate = fireRate;
            w.clipSize = clip;
            // The current clip equals the maximum, so each weapon starts with a full clip, and up
            // to 10 clips.
            w.maxClipSize = clip;
            w.maxClips = 10;
            return w;
        }

        static weapon_controller.Weapon[] Weapons(Transform holder)
        {
            // Melee weapons use clip 1 and a9_19mm, so every entry has an ammunition type. The
            // order matters, because the shotgun's extra settings below find it by index.
            weapon_controller.Weapon[] w = {
                Entry("pistol", WT.pistol, Item.AmmoType.a9_19mm, 12, 0.2f, holder),
                Entry("assault_rifle", WT.sniper, Item.AmmoType.a5_56mm, 30, 0.1f, holder),
                Entry("shotgun", WT.shotgun, Item.AmmoType.a28mm, 6, 0.5f, holder),
                Entry("knife", WT.knife, Item.AmmoType.a9_19mm, 1, 0.5f, holder),
                Entry("ak47", WT.rifle, Item.AmmoType.a5_45mm, 30, 0.1f, holder),
                Entry("m1911", WT.pistol, Item.AmmoType.a45mm, 7, 0.2f, holder),
                Entry("mp5", WT.rifle, Item.AmmoType.a9_19mm, 30, 0.1f, holder),
                Entry("grenade", WT.grenade, Item.AmmoType.grenade, 1, 0, holder),
                Entry("katana", WT.knife, Item.AmmoType.a9_19mm, 1, 0.6f, holder),
                Entry("wrench", WT.knife, Item.AmmoType.a9_19mm, 1, 0.6f, holder),
                Entry("knife_2", WT.knife, Item.AmmoType.a9_19mm, 1, 0.5f, holder),
            };
            // Index 2 is the shotgun entry, and it fires 8 pellets per shot; moving it in the
            // array would give these settings to another weapon.
            w[2].bulletsPerShot = 8;
            w[2].fireRadius = 40;
            return w;
        }

        // ---- the player ----

        static PlayerDiary.DiaryCalendar[] Entries(string kind, int count)
        {
            var list = new PlayerDiary.DiaryCalendar[count];
            for (int i = 0; i < count; i++)
            {
                list[i] = new PlayerDiary.DiaryCalendar();
                // Codes count from 1: with kind "Event", i = 0 gives code 1, title "Event 1" and
                // text "Text of event 1.".
                list[i].code = i + 1;
                list[i].title = list[i].title_en = kind + " " + (i + 1);
                list[i].text = list[i].text_en = "Text of " + kind.ToLower() + " " + (i + 1) + ".";
                // Every entry starts hidden.
                list[i].visible = false;
            }
            return list;
        }

        static void MakePlayer()
        {
            // The tag lets Lab01 find an existing player with FindGameObjectWithTag; the layer is
            // the one the masks below leave out.
            GameObject p = playerPrefab = Host.Prefab("Player");
            p.tag = "Player";
            p.layer = playerLayer;
            CharacterController cc = p.AddComponent<CharacterController>();
            // A 1.8 body puts its centre 0.9 above the feet, which is why player starts are placed
            // at y = 0.9 on the floor's top face at y = 0.
            cc.height = 1.8f;
            cc.radius = 0.4f;
            p.AddComponent<FirstPersonController>();

            // With the body centre at 0.9, this 0.7 offset puts the eye at 1.6, the height of the
            // items and switches the scenes place "at eye level".
            GameObject cam = Child(p, "MainCamera", new Vector3(0, 0.7f, 0));
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            cam.AddComponent<AudioSource>();
            GameObject wcam = Child(cam, "WeaponCamera", Vector3.zero);
            wcam.tag = "WeaponCamera";
            wcam.AddComponent<Camera>();
            // Right of, below and ahead of the camera. Weapons gets this transform as the position
            // and parent of every entry.
            GameObject holder = Child(cam, "WeaponHolder", new Vector3(0.2f, -0.2f, 0.4f));
            holder.AddComponent<AudioSource>();
            holder.AddComponent<WeaponBob>();

            // PlayerDiary comes before PlayerController, so that its Start reverses the inspector's
            // lists before PlayerController's Start loads a save, whose lists are in shown order.
            GUISkin skin = new GUISkin();
            PlayerDiary diary = p.AddComponent<PlayerDiary>();
            diary.diaryBackground = Tex(1024, 600, "diary");
            diary.closeButton = diary.closeButtonHov = Tex(24, 24);
            diary.label = diary.label_hov = diary.label_pressed = Tex(128, 32);
            diary.paper = Tex(400, 560, "paper");
            diary.skin = skin;
            diary.diaryClose = Clip("diary_close");
            diary.addEvent = Clip("diary_add");
            // Five diary events and ten tasks, all hidden.
            diary.events = Entries("Event", 5);
            diary.tasks = Entries("Task", 10);

            PlayerController pc = p.AddComponent<PlayerController>();
            // Every layer except Player and PlayerIgnore; with those at 8 and 9, for example, the
            // mask is ~(256 | 512).
            pc.mask = ~((1 << playerLayer) | (1 << ignoreLayer));
            pc.skin = skin;
            pc.takeDistance = 2;
            pc.hitSound = Clip("hit");
            pc.deathSound = Clip("death", 1);
            pc.blood = Tex();
            pc.useButton = Tex(64, 64, "use");
            pc.lockedButton = Tex(64, 64, "locked");
            pc.lockedKeyButton = Tex(64, 64, "locked_key");
            pc.helpEng = Tex(1024, 768, "help_en");
            pc.helpRus = Tex(1024, 768, "help_ru");

            Inventory inv = p.AddComponent<Inventory>();
            inv.guiSkin = skin;
            inv.cursor = Tex(32, 32);
            inv.cell = inv.cell_free = inv.cell_meet = Tex(64, 64);
            inv.cell_weapon = inv.cell_weapon_free = inv.cell_weapon_meet = Tex(64, 64);
            inv.cell_armor = inv.cell_armor_free = inv.cell_armor_meet = Tex(64, 64);
            inv.cell_helmet = inv.cell_helmet_free = inv.cell_helmet_meet = Tex(64, 64);
            inv.armor_t = inv.weapon_t = inv.helmet_t = Tex(64, 64);
            inv.one_t = inv.two_t = inv.three_t = inv.four_t = Tex(32, 32);
            inv.pickup_sound = Clip("pickup");
            inv.openSound = Clip("inventory_open");
            inv.closeSound = Clip("inventory_close");
            // Tab opens the inventory; the player starts with 100 money, the same as the trader.
            inv.key = KeyCode.Tab;
            inv.money = 100;
            // The player starts with the diary; the save leaves it out.
            inv.items = new[] { prefabs["Diary"] };

            weapon_controller wc = p.AddComponent<weapon_controller>();
            wc.skin = skin;
            wc.clipsRound = Tex(128, 64);
            wc.crosshair = Tex(32, 32, "crosshair");
            wc.bloodEffect = bloodPrefab;
            // Unlike the PlayerController mask, this one also leaves out the Zombie layer.
            wc.rayMask = ~((1 << playerLayer) | (1 << ignoreLayer) | (1 << zombieLayer));
            // Only the bit for layer 0.
            wc.itemsMask = 1;
            wc.itemPickup = Clip("item_pickup");
            // The weapons must be assigned before WeaponPrefabs, which loops over them to set each
            // bullet mark. WeaponPrefabs also registers M1911_worn.
            wc.weapons = Weapons(holder.transform);
            WeaponPrefabs(wc);

            HUD hud = p.AddComponent<HUD>();
            hud.hudCamera = cam.GetComponent<Camera>();
            hud.guiSkin = skin;
            // The three bars share a single texture, and the indicators and symbols share theirs.
            hud.healthBar = hud.energyBar = hud.fulnessBar = Tex(256, 32, "hud");
            hud.healthIndicator = hud.energyIndicator = hud.fulnessIndicator = Tex(256, 32);
            hud.healthSymbol = hud.energySymbol = hud.fulnessSymbol = Tex(32, 32);
            hud.hudBackground = Tex(256, 128);
            hud.weaponLow = Tex(72, 72, "weapon_low");
            hud.armorLow = Tex(72, 72, "armor_low");
            hud.helmetLow = Tex(72, 72, "helmet_low");

            PauseMenu pause = p.AddComponent<PauseMenu>();
            pause.skin = skin;
            pause.line = Tex(300, 20);
            pause.black = Tex(1, 1, "black");
            pause.red = Tex(1, 1, "red");
            // The pause menu and the inventory help start disabled.
            pause.enabled = false;

            InventoryHelp help = p.AddComponent<InventoryHelp>();
            help.skin = skin;
            help.help_1 = Tex(550, 350, "help_1");
            help.help_2 = Tex(550, 350, "help_2");
            help.help_3 = Tex(550, 350, "help_3");
            help.enabled = false;

            // A snapshot of every prefab registered so far, including M1911_worn from
            // WeaponPrefabs above; a prefab registered after this line would be missing from it.
            p.AddComponent<GameBase>().items = new List<GameObject>(prefabs.Values).ToArray();
        }

        // ---- zombies: one driven by an Animator (ZombieController), one by Animation clips ----

        static void Part(GameObject parent, string name, string tag, Vector3 position, Vector3 size)
        {
            // Each part gets its tag, the ZombiePart layer, a box and its own Rigidbody.
            GameObject g = Child(parent, name, position);
            g.tag = tag;
            g.layer = partLayer;
            Box(g, size);
            g.AddComponent<Rigidbody>();
        }

        static void Body(GameObject root, string head)
        {
            // The parts hang under a Bip01 child. The head's name comes from the caller: "Head"
            // for the Animator zombie and "Bip01 Head" for zombie_2.
            GameObject pelvis = Child(root, "Bip01", Vector3.zero);
            Part(pelvis, head, "zm_head", new Vector3(0, 0.7f, 0), new Vector3(0.3f, 0.3f, 0.3f));
            Part(pelvis, "Spine", "zm_body", new Vector3(0, 0.2f, 0), new Vector3(0.5f, 0.7f, 0.3f));
            Part(pelvis, "L Hand", "zm_hand", new Vector3(-0.35f, 0.2f, 0), new Vector3(0.15f, 0.6f, 0.15f));
            Part(pelvis, "R Hand", "zm_hand", new Vector3(0.35f, 0.2f, 0), new Vector3(0.15f, 0.6f, 0.15f));
            Part(pelvis, "L Leg", "zm_leg", new Vector3(-0.15f, -0.5f, 0), new Vector3(0.2f, 0.8f, 0.2f));
            Part(pelvis, "R Leg", "zm_leg", new Vector3(0.15f, -0.5f, 0), new Vector3(0.2f, 0.8f, 0.2f));
            // One AudioSource goes on a "sound" child and another on the root.
            Child(root, "sound", Vector3.zero).AddComponent<AudioSource>();
            root.AddComponent<AudioSource>();
        }

        static void MakeZombies()
        {
            // Layer 0 plus the player's layer, so a zombie's ray is stopped by Default-layer
            // objects and reaches the player but ignores zombie parts.
            int sees = (1 << 0) | (1 << playerLayer);

            GameObject z = zombiePrefab = Host.Prefab("zombie");
            z.tag = "Zombie";
            z.layer = zombieLayer;
            Body(z, "Head");
            z.AddComponent<Animator>();
            NavMeshAgent agent = z.AddComponent<NavMeshAgent>();
            agent.speed = 2;
            agent.stoppingDistance = 1.5f;
            CapsuleCollider capsule = z.AddComponent<CapsuleCollider>();
            capsule.radius = 0.4f;
            // A 1.8 capsule, like the player's body, so zombies placed at y = 0.9 stand on the
            // floor.
            capsule.height = 1.8f;
            // Added switched off.
            z.AddComponent<TimedObjectDestructor>().enabled = false;
            ZombieController zc = z.AddComponent<ZombieController>();
            zc.rayMask = sees;
            zc.eatSound = Clip("zombie_eat", 2);
            zc.death_sounds = new[] { Clip("zombie_death_1", 1), Clip("zombie_death_2", 1) };
            zc.walk_sounds = new[] { Clip("zombie_walk_1", 1), Clip("zombie_walk_2", 1) };

            GameObject z2 = zombie2Prefab = Host.Prefab("zombie_2");
            z2.tag = "Zombie";
            z2.layer = zombieLayer;
            Body(z2, "Bip01 Head");
            // This zombie is driven by Animation clips rather than an Animator: five one-second
            // movement clips and two 0.8 s attacks.
            Animation anim = z2.AddComponent<Animation>();
            foreach (string clip in new[] { "idle", "walk", "shamble", "run", "zombieRun" }) AddClip(anim, clip, 1.0f);
            AddClip(anim, "attack1", 0.8f);
            AddClip(anim, "attack2", 0.8f);
            NavMeshAgent agent2 = z2.AddComponent<NavMeshAgent>();
            agent2.speed = 1.5f;
            agent2.stoppingDistance = 1.5f;
            zombie_controller zc2 = z2.AddComponent<zombie_controller>();
            zc2.woodHit = Clip("wood_hit");
            zc2.death = Clip("zombie2_death", 1);
            zc2.death_sounds = new[] { Clip("zombie2_death_1", 1) };
            zc2.walk_sounds = new[] { Clip("zombie2_walk_1", 1) };
            zombie_move zm = z2.AddComponent<zombie_move>();
            zm.rayMask = sees;
            // It finds the player at 12 and sees it at 20, and it walks at 1.5 where the Animator
            // zombie walks at 2.
            zm.findDistance = 12;
            zm.seeDistance = 20;
        }

        // ---- scenes ----

        static void Fill(string scene)
        {
            // Runs on every scene load, the menu included.
            items.Clear();
            floor = new GameObject("floor");
            floor.transform.position = new Vector3(0, -0.5f, 0);
            // A 100 x 100 slab centred at y = -0.5 whose top face is y = 0, the ground every
            // placement height is measured from.
            Box(floor, new Vector3(100, 1, 100));
            // The menu gets no player start and lab_01 builds its own; every other scene gets one
            // at the origin. Story and Doors then run for every scene and have no branch for
            // 0_menu.
            if (scene == "0_menu") Menu();
            else if (scene == "lab_01") Lab01();
            else PlayerStartAt(new Vector3(0, 0.9f, 0));
            Story(scene);
            Doors(scene);
        }

        static void PlayerStartAt(Vector3 position)
        {
            start = new GameObject("PlayerStart");
            start.transform.position = position;
            // PlayerStart is handed the prefab.
            start.AddComponent<PlayerStart>().playerPrefab = playerPrefab;
        }

        static void Menu()
        {
            splash = new GameObject("splash");
            splash.AddComponent<UnityEngine.UI.Image>();
            fade = new GameObject("fade");
            fade.AddComponent<UnityEngine.UI.Image>();
            // The fade image and the menu music start inactive and go to splash_screen together
            // with the splash image.
            fade.SetActive(false);
            menuSound = new GameObject("menu_sound");
            menuSound.AddComponent<AudioSource>().clip = Clip("menu_music", 10);
            menuSound.SetActive(false);
            splash_screen s = splash.AddComponent<splash_screen>();
            s.image = splash;
            s.fade = fade;
            s.sound = menuSound;
        }

        static void Lab01()
        {
            // The player comes first, so that every later object finds it when it wakes.
            player = GameObject.FindGameObjectWithTag("Player");
            // The player is only created when none is tagged already, and it is placed 0.1 above
            // its 0.9 resting height.
            if (player == null) player = Place(playerPrefab, new Vector3(0, 1, 0));
            PlayerStartAt(new Vector3(0, 0.9f, 0));

            // The intro camera stands 3 behind and 2 above the start.
            intro = new GameObject("camera_intro");
            intro.transform.position = new Vector3(0, 2, -3);
            camera_intro ci = intro.AddComponent<camera_intro>();
            ci.blackScreen = Tex(1, 1, "intro");
            ci.player = player;

            // Items at eye level straight ahead, one behind the other.
            string[] lying = { "Medkit", "Pistol", "Ammo_9x19", "Knife" };
            // i = 0..3 gives z = 1.5, 2.5, 3.5 and 4.5, so the Medkit is nearest and the Knife
            // farthest, each also added to items.
            for (int i = 0; i < lying.Length; i++) items.Add(Place(prefabs[lying[i]], new Vector3(0, 1.6f, 1.5f + i)));

            // A locker to the right and a trader to the left of the start.
            storage = new GameObject("storage");
            storage.transform.position = new Vector3(2, 1, 0);
            Box(storage, new Vector3(1, 2, 1));
            Storage s = storage.AddComponent<Storage>();
            s.items = Pick("Canteen", "Candy", "Pills", "Note", "BlueCard", "Ammo_556");

            trader = new GameObject("trader");
            trader.transform.position = new Vector3(-2, 1, 0);
            Box(trader, new Vector3(1, 2, 1));
            Storage t = trader.AddComponent<Storage>();
            // Trader with 100 money.
            t.trader = true;
            t.money = 100;
            t.items = Pick("AK47", "Shotgun", "Armor_1", "Helmet_1", "Ammo_545", "Ammo_12", "Grenade");

            hint = new GameObject("run_hint");
            hint.transform.position = new Vector3(0, 1, 7);
            // A 4 wide trigger 7 ahead, across the way forward.
            Box(hint, new Vector3(4, 2, 0.5f)).isTrigger = true;
            hint.AddComponent<run_hint>();

            // The door leaf is the child; its Animator is on the parent frame.
            lab_door d = Door("lab_door", new Vector3(0, 0, 10));
            d.lockedMessage = "Locked";
            door = d.gameObject;
            // Door returns the lab_door on the leaf, so the frame is reached through the leaf's
            // parent.
            doorFrame = door.transform.parent.gameObject;

            // Story(scene) runs after Lab01 in Fill, so StoryLab01 finds this zombie already set
            // when it links lab_first_zombie to it.
            zombie = Place(zombiePrefab, new Vector3(8, 0.9f, 25));
            zombie2 = Place(zombie2Prefab, new Vector3(-8, 0.9f, 25));
            Zombies();
            PlayerObjects();
            Armoury();
        }

        static GameObject[] Pick(params string[] names)
        {
            var list = new GameObject[names.Length];
            // The same name twice gives the same prefab twice, as with Armoury's two Grenades; an
            // unknown name throws KeyNotFoundException.
            for (int i = 0; i < names.Length; i++) list[i] = prefabs[names[i]];
            return list;
        }
    }
}
