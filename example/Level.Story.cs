// The host's part for the story: trigger volumes, the items and doors they act on, and the
// scene-start scripts that move the diary on. In lab_01 a corridor runs behind the start (turn
// round with MouseX=60 and walk): a note, jump_hint, go_to_lab, lab_amb_01, hightlight_remover,
// the wrench and the shotgun, inventory_help, a door with lab_door_close past it, and the wrench's
// jammed door at the end; the first zombie's death removes a blocker. The later scenes hold their
// start task; lab_04_02 also the SOS panel and its exit, lab_05 the block trigger.
using UnityEngine;

namespace Example
{
    public static partial class Level
    {
        public static GameObject lyingNote, jumpHint, goToLab, amb, ambTrigger, lamp, highlightTrigger, wrenchItem, shotgunItem, helpTrigger;
        public static GameObject closeDoor, closeTrigger, wrenchDoor, blocker, firstZombie, sos, sosDoor, block, blockTrigger;

        /// <summary>Builds the story objects of the scene; Fill calls it for every scene.</summary>
        public static void Story(string scene)
        {
            if (scene == "lab_01") StoryLab01();
            else if (scene == "lab_02") new GameObject("start_task").AddComponent<lab02_start_task>();
            else if (scene == "lab_03") new GameObject("start_task").AddComponent<lab03_start_task>();
            else if (scene == "lab_04") new GameObject("start_task").AddComponent<lab04_start_task>();
            else if (scene == "lab_04_02") StoryLab0402();
            else if (scene == "lab_05") StoryLab05();
            else if (scene == "island_02") new GameObject("start_task").AddComponent<island_02_start_task>();
        }

        static GameObject Trigger(string name, Vector3 at)
        {
            GameObject g = new GameObject(name);
            g.transform.position = at;
            Box(g, new Vector3(4, 2, 0.5f)).isTrigger = true;
            return g;
        }

        static lab_door Door(string name, Vector3 at)
        {
            GameObject frame = new GameObject(name + "_frame");
            frame.transform.position = at;
            frame.AddComponent<Animator>();
            GameObject leaf = Child(frame, name, new Vector3(0, 1.25f, 0));
            Box(leaf, new Vector3(2, 2.5f, 0.2f));
            lab_door d = leaf.AddComponent<lab_door>();
            d.openSound = Clip("door_open", 1);
            d.closeSound = Clip("door_close", 1);
            d.lockedSound = Clip("door_locked");
            return d;
        }

        static Hightlighter Glowing(GameObject g)
        {
            g.AddComponent<MeshRenderer>().materials = new[] { new Material() };
            return g.AddComponent<Hightlighter>();
        }

        static void StoryLab01()
        {
            lyingNote = Place(prefabs["Note"], new Vector3(0, 1.6f, -2));
            jumpHint = Trigger("jump_hint", new Vector3(0, 1, -4));
            jumpHint.AddComponent<jump_hint>();
            goToLab = Trigger("go_to_lab", new Vector3(0, 1, -6));
            goToLab.AddComponent<go_to_lab>();

            amb = new GameObject("lab_amb");
            amb.transform.position = new Vector3(3, 2, -8);
            AudioSource src = amb.AddComponent<AudioSource>();
            src.clip = Clip("lab_amb", 5);
            src.playOnAwake = false;
            ambTrigger = Trigger("lab_amb_01", new Vector3(0, 1, -8));
            ambTrigger.AddComponent<lab_amb_01>().src = src;

            lamp = new GameObject("lamp");
            lamp.transform.position = new Vector3(3, 2, -10);
            Hightlighter glow = Glowing(lamp);
            highlightTrigger = Trigger("hightlight_remover", new Vector3(0, 1, -10));
            highlightTrigger.AddComponent<hightlight_remover>().hightlighter = glow;

            wrenchItem = Place(prefabs["Wrench"], new Vector3(0, 1.6f, -12));
            take_wrench tw = wrenchItem.AddComponent<take_wrench>();
            shotgunItem = Place(prefabs["Shotgun"], new Vector3(0, 1.6f, -14));
            shotgunItem.AddComponent<take_shotgun>();

            helpTrigger = Trigger("inventory_help", new Vector3(0, 1, -16));
            helpTrigger.AddComponent<inventory_help>();

            // A door to walk through; the trigger past it shuts it behind the player.
            lab_door cd = Door("closing_door", new Vector3(0, 0, -19));
            cd.lockedMessage = "Locked";
            closeDoor = cd.gameObject;
            closeTrigger = Trigger("lab_door_close", new Vector3(0, 1, -21));
            closeTrigger.AddComponent<lab_door_close>().door = cd;

            // The corridor's end: the wrench's keyed door, locked until the wrench is in hand.
            lab_door wd = Door("wrench_door", new Vector3(0, 0, -24));
            wd.key = prefabs["Wrench"].GetComponent<Item>();
            wd.unlockByKey = false;
            wd.locked = true;
            wd.lockedMessage = "Jammed";
            wrenchDoor = wd.gameObject;
            tw.door = wrenchDoor;

            // The first zombie: its death removes the blocker aside the lab door.
            blocker = new GameObject("zombie_blocker");
            blocker.transform.position = new Vector3(10, 1, 10);
            Box(blocker, new Vector3(2, 2, 0.5f));
            firstZombie = new GameObject("lab_first_zombie");
            lab_first_zombie fz = firstZombie.AddComponent<lab_first_zombie>();
            fz.zombie = zombie.GetComponent<ZombieController>();
            fz.collider = blocker;
        }

        static void StoryLab0402()
        {
            new GameObject("start_task").AddComponent<lab_04_04_start_task>();
            sosDoor = new GameObject("lab_05_door");
            sosDoor.transform.position = new Vector3(3, 1, 4);
            Box(sosDoor, new Vector3(2, 2.5f, 0.2f));
            lab_04_02_lab_05 exit = sosDoor.AddComponent<lab_04_02_lab_05>();
            exit.Open = Clip("door_open", 1);
            exit.Close = Clip("door_close", 1);
            exit.key = prefabs["BlueCard"].GetComponent<Item>();
            exit.skin = new GUISkin();
            exit.unlockByKey = false;

            // The SOS panel straight ahead of the start, at eye level.
            sos = new GameObject("sos_panel");
            sos.transform.position = new Vector3(0, 1.6f, 1.5f);
            Box(sos, new Vector3(0.5f, 0.5f, 0.2f));
            lab04_02_sos s = sos.AddComponent<lab04_02_sos>();
            s.door = exit;
            s.sound = Clip("sos", 2);
            s.hg = Glowing(sos);
        }

        static void StoryLab05()
        {
            new GameObject("start_task").AddComponent<lab_05_start_task>();
            block = new GameObject("block");
            block.transform.position = new Vector3(0, 1, -1.5f);
            Box(block, new Vector3(4, 2, 0.5f));
            block.SetActive(false);
            blockTrigger = Trigger("lab_05_enable_block", new Vector3(0, 1, 3));
            blockTrigger.AddComponent<lab_05_enable_block>().block = block;
        }
    }
}
