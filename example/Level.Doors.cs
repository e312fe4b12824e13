// The host's part for doors, switches, lifts, level exits and the fire effect. In lab_01 they line
// a corridor left of the start (turn left with MouseX=-30, walk): a locked door with its switch
// on the right (MouseX=30), a card door, the blue card behind it and the hatch to lab_02. In the
// other scenes they stand at eye level 1.5 away: ahead (yaw 0), right (MouseX=30), left
// (MouseX=-30) or behind (MouseX=60); lab_04_02's exit is the story's SOS door, and island_02's
// helicopter waits 40 ahead. The lifts' animation events are sent with the example's
// event=Object.method[:arg] token; LiftPlayerPos is the lift floor at the top of its ride.
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DigitalRuby.PyroParticles;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    public static partial class Level
    {
        public static GameObject doorSwitch, switchDoor, cardDoor, soundtrack;
        public static GameObject comp, compDoor, vent, ventCover, water, fire, bigSwitch, bigDoor, hulkDoor, hulk;
        public static GameObject liftSwitch, lift, liftBlock, liftDoor, liftSpawner, liftPos;

        /// <summary>The main menu's Continue: with no save file it says so and changes nothing.
        /// Otherwise a fresh start of the game with PlayerPrefs Continue 1 opens the scene at the
        /// saved build index (PlayerData.level), where the new player loads the save in its Start.
        /// The preferences the game set (Language, ShowLogo) are kept, as Unity keeps PlayerPrefs
        /// across runs.</summary>
        public static void Continue()
        {
            string save = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "/Invention/savedata.sav";
            if (!File.Exists(save))
            {
                Debug.Log("No saved game to continue");
                return;
            }
            int level = int.Parse(XDocument.Load(save).Descendants("level").First().Value);
            int language = PlayerPrefs.GetInt("Language", 0), logo = PlayerPrefs.GetInt("ShowLogo", 0);
            Setup();
            PlayerPrefs.SetInt("Language", language);
            PlayerPrefs.SetInt("ShowLogo", logo);
            PlayerPrefs.SetInt("Continue", 1);
            SceneManager.LoadScene(level);
            Host.Frame();
        }

        /// <summary>The main menu's part for the game-over screen's "Last save": when 0_menu is open
        /// with PlayerPrefs Restart 1, it clears it and continues from the save as Continue does.
        /// The host calls it after each frame.</summary>
        public static void Restart()
        {
            if (SceneManager.GetActiveScene().name != "0_menu" || PlayerPrefs.GetInt("Restart", 0) != 1) return;
            PlayerPrefs.SetInt("Restart", 0);
            Continue();
        }

        /// <summary>The burning effect: the grenade's explosion keeps burning with a looping sound;
        /// its flames forward what they touch to a handler that logs it. Setup calls it.</summary>
        public static void FireEffect()
        {
            AudioSource sound = explosionPrefab.GetComponent<AudioSource>();
            sound.clip = Clip("fire_loop", 2);
            explosionPrefab.AddComponent<FireConstantBaseScript>().AudioSource = sound;
            GameObject flames = Child(explosionPrefab, "flames", new Vector3(0, 0.5f, 0));
            Box(flames, Vector3.one);
            flames.AddComponent<Rigidbody>();
            flames.AddComponent<FireCollisionForwardScript>().CollisionHandler = explosionPrefab.AddComponent<FireTouch>();
        }

        /// <summary>Builds the doors, switches, lifts and exits of the scene; Fill calls it.</summary>
        public static void Doors(string scene)
        {
            if (scene == "lab_01") DoorsLab01();
            else if (scene == "lab_02") DoorsLab02();
            else if (scene == "lab_03") DoorsLab03();
            else if (scene == "lab_04")
            {
                Place(prefabs["BlueCard"], new Vector3(0, 1.6f, 1.5f));
                lab_04_lab_05 e = Switch<lab_04_lab_05>("lab_04_02_door", new Vector3(0, 1.6f, -1.5f));
                e.Open = Clip("door_open", 1);
                e.Close = Clip("door_close", 1);
                e.key = prefabs["BlueCard"].GetComponent<Item>();
                e.skin = new GUISkin();
            }
            else if (scene == "lab_05") DoorsLab05();
            else if (scene == "island_02") DoorsIsland02();
        }

        static T Switch<T>(string name, Vector3 at) where T : Action
        {
            GameObject g = new GameObject(name);
            g.transform.position = at;
            Box(g, new Vector3(0.3f, 0.3f, 0.3f));
            return g.AddComponent<T>();
        }

        static lab_door Locked(string name, Vector3 at, string message)
        {
            lab_door d = Door(name, at);
            d.locked = true;
            d.unlockByKey = false;
            d.lockedMessage = message;
            return d;
        }

        static void DoorsLab01()
        {
            // Across the corridor (x thin, z wide).
            lab_door sd = Locked("switch_door", new Vector3(-6, 0, 0), "Locked");
            sd.GetComponent<BoxCollider>().size = new Vector3(0.2f, 2.5f, 2);
            switchDoor = sd.gameObject;
            lab_door_unlock u = Switch<lab_door_unlock>("door_switch", new Vector3(-4.5f, 1.6f, 1.2f));
            u.door = sd;
            u.sound = Clip("switch");
            u.hg = Glowing(u.gameObject);
            doorSwitch = u.gameObject;

            lab_door cd = Door("card_door", new Vector3(-8, 0, 0));
            cd.GetComponent<BoxCollider>().size = new Vector3(0.2f, 2.5f, 2);
            cd.key = prefabs["BlueCard"].GetComponent<Item>();
            cd.lockedMessage = "Card needed";
            cardDoor = cd.gameObject;
            Place(prefabs["BlueCard"], new Vector3(-9.5f, 1.6f, 0));

            lab_01_lab_02 e = Switch<lab_01_lab_02>("lab_02_hatch", new Vector3(-11.5f, 1.6f, 0));
            e.bunkerClose = Clip("hatch_close", 1);
            e.skin = new GUISkin();

            // Music that goes on from level to level.
            soundtrack = new GameObject("soundtrack");
            AudioSource music = soundtrack.AddComponent<AudioSource>();
            music.clip = Clip("soundtrack", 60);
            music.loop = true;
            soundtrack.AddComponent<DontDestroy>();
        }

        static void DoorsLab02()
        {
            lab_door cd = Locked("comp_door", new Vector3(0, 0, 2), "Locked");
            compDoor = cd.gameObject;
            lab02_comp c = Switch<lab02_comp>("computer", new Vector3(1.5f, 1.6f, 0));
            c.door = cd;
            c.sound = Clip("computer");
            c.hg = Glowing(c.gameObject);
            comp = c.gameObject;

            // The vent's animation sends waterDown, which moves the water; the water's animation
            // sends destroy.
            water = new GameObject("water");
            water.transform.position = new Vector3(-2, 0, 0);
            water.AddComponent<lab02_water>();
            ventCover = new GameObject("vent_cover");
            ventCover.transform.position = new Vector3(-2, 2.5f, 0);
            ventCover.AddComponent<lab02_vent_anim>().animator = water.AddComponent<Animator>();
            lab02_vent v = Switch<lab02_vent>("vent", new Vector3(-1.5f, 1.6f, 0));
            v.animator = ventCover.AddComponent<Animator>();
            v.sound = Clip("vent");
            v.highrlighter = Glowing(v.gameObject);
            vent = v.gameObject;

            lab02_lab_03 e = Switch<lab02_lab_03>("lab_03_hatch", new Vector3(0, 1.6f, -1.5f));
            e.bunkerClose = Clip("hatch_close", 1);
            e.skin = new GUISkin();

            // A fire burning past the door.
            fire = Place(explosionPrefab, new Vector3(0, 0, 5));
        }

        static void DoorsLab03()
        {
            // The big door has its own Animator and sound; its lab_door keeps it shut until the switch.
            lab_door bd = Locked("big_door", new Vector3(0, 0, 2), "Sealed");
            bd.gameObject.AddComponent<Animator>();
            bd.gameObject.AddComponent<AudioSource>().clip = Clip("big_door", 3);
            bigDoor = bd.gameObject;
            lab03_big_door b = Switch<lab03_big_door>("big_door_switch", new Vector3(1.5f, 1.6f, 0));
            b.door = bigDoor;
            b.sound = Clip("switch");
            b.hg = Glowing(b.gameObject);
            bigSwitch = b.gameObject;

            // Left: a door that opens when the hulk behind it dies.
            lab_door hd = Locked("hulk_door", new Vector3(-2, 0, 0), "Blocked");
            hd.GetComponent<BoxCollider>().size = new Vector3(0.2f, 2.5f, 2);
            hulkDoor = hd.gameObject;
            hulk = Place(zombiePrefab, new Vector3(-20, 0.9f, 0));
            hulkDoor.AddComponent<lab03_hulk_kill_door_unlock>().zombie = hulk.GetComponent<ZombieController>();

            lab03_lab04 e = Switch<lab03_lab04>("lab_04_hatch", new Vector3(0, 1.6f, -1.5f));
            e.bunkerClose = Clip("hatch_close", 1);
            e.skin = new GUISkin();
        }

        static void LiftPos()
        {
            liftPos = new GameObject("LiftPlayerPos");
            liftPos.transform.position = new Vector3(0, 3.88f, 0);
        }

        static void DoorsLab05()
        {
            liftSpawner = new GameObject("lift_spawner");
            liftSpawner.SetActive(false);
            liftBlock = new GameObject("lift_block");
            liftBlock.SetActive(false);
            liftDoor = new GameObject("lift_door");
            LiftPos();
            lift = new GameObject("lift_cabin");
            lift.AddComponent<Animator>();
            lift.AddComponent<AudioSource>().clip = Clip("lift_motor", 5);
            lab05_lift_scenario s = lift.AddComponent<lab05_lift_scenario>();
            s.block = liftBlock;
            s.door = liftDoor.AddComponent<Animator>();
            s.spawner = liftSpawner;

            lab05_lift l = Switch<lab05_lift>("lift_button", new Vector3(1.5f, 1.6f, 0));
            l.gameObject.AddComponent<AudioSource>().clip = Clip("button");
            Child(l.gameObject, "bell", Vector3.zero).AddComponent<AudioSource>().clip = Clip("bell");
            l.lift = lift;
            l.direction = lab05_lift.LiftDirection.Up;
            l.enableSpawner = true;
            l.spawner = liftSpawner;
            l.hg = Glowing(l.gameObject);
            liftSwitch = l.gameObject;

            lab_05_island_02 e = Switch<lab_05_island_02>("island_hatch", new Vector3(-1.5f, 1.6f, 0));
            e.bunkerClose = Clip("hatch_close", 1);
            e.skin = new GUISkin();
        }

        static void DoorsIsland02()
        {
            liftBlock = new GameObject("bunker_block");
            liftBlock.SetActive(false);
            LiftPos();
            lift = new GameObject("bunker_lift");
            lift.AddComponent<Animator>();
            lift.AddComponent<AudioSource>();
            lift.AddComponent<bunker_lift>().block = liftBlock;
            run_lift r = Switch<run_lift>("bunker_button", new Vector3(1.5f, 1.6f, 0));
            r.lift = lift;
            r.blocker = liftBlock;
            r.hg = Glowing(r.gameObject);
            liftSwitch = r.gameObject;

            bunker_open b = Switch<bunker_open>("bunker_hatch", new Vector3(-1.5f, 1.6f, 0));
            b.bunkerClose = Clip("hatch_close", 1);
            b.skin = new GUISkin();
            b.hg = Glowing(b.gameObject);

            GameObject h = new GameObject("helicopter");
            h.transform.position = new Vector3(0, 0, 40);
            h.AddComponent<helicopter>().skin = new GUISkin();
        }
    }

    /// <summary>The host's handler for the fire's forwarded collisions: logs what the flames touched.</summary>
    public class FireTouch : MonoBehaviour, ICollisionHandler
    {
        public void HandleCollision(GameObject obj, Collision collision)
        {
            Debug.Log(obj.name + " touched " + collision.gameObject.name);
        }
    }
}
