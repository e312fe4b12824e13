// The start: builds the first level (Level.Start; or the scene named by the first argument, e.g.
// 0_menu) and runs one frame per line of standard input; end of input ends the run.
//
// A line lists what is held during its frame, as space-separated tokens:
//   w s a d              Vertical +1 / -1, Horizontal -1 / +1
//   Horizontal=V Vertical=V MouseX=V MouseY=V Scroll=V
//                        axes "Horizontal", "Vertical", "Mouse X", "Mouse Y", "Mouse ScrollWheel"
//   Fire Reload Aim Use  buttons
//   LeftShift Space Tab Escape E F1 Alpha1 ...   keys, by KeyCode name
//   mouse=X,Y            mouse position in pixels, y up from the bottom (kept until changed)
//   lmb rmb mmb          mouse buttons 0, 1, 2
//   intro                the intro animation's event: camera_intro.PlaceActor
//   splash               the splash's end: splash_screen.StartGame
//   attack               the zombie attack animation's event: ZombieController.Attack on each zombie
//                        playing its attack (an enabled one with the Attack flag set)
//   event=Obj.method[:arg]  an animation event (the lifts', the vent's): the method, with its string
//                        argument, on each script of the object named Obj
//   Language=N           the main menu's language setting: PlayerPrefs "Language" (0 English, 1 Russian)
//   continue             the main menu's Continue: the game starts afresh (PlayerPrefs kept) in the scene
//                        the save was made in and the new player loads the save; with no save file it
//                        says so and changes nothing
//   idle N               N frames with nothing held (status printed once, after the last)
// An empty line is one idle frame. Keys, buttons, axes and mouse buttons are released on the next
// line unless it lists them again. When 0_menu opens after the game-over screen's "Last save", the
// menu's part continues from the save as continue does.
//
// After each frame it prints one status line:
//   scene pos=(x,y,z) yaw=deg hp=.. energy=.. fulness=.. weapon=name clip/clips wear=(its item health)
//   fov=(the main camera's, when narrowed) inv=[..] money=.. hint=".."
//   kills=.. zombies=[name(x,z)health,..] (those within 25 of the player)
// (with no player: the scene and its root objects) then, when the GUI drew any text or named
// texture, a line "  gui: Kind "text" | ..." with each once; when clips were played at a point
// (doors, switches) or audio sources started theirs, a line "  sounds: name ...". Application.Quit
// ends the run after printing "application quit".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    public static class Program
    {
        static readonly CultureInfo C = CultureInfo.InvariantCulture;

        public static void Main(string[] args)
        {
            Level.Start(args.Length > 0 ? args[0] : "lab_01");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Play(line);
                Console.WriteLine(Status());
                string gui = Gui();
                if (gui.Length > 0) Console.WriteLine("  gui: " + gui);
                List<string> sounds = Host.clipsAtPoint.Select(c => c == null ? "-" : c.name).Concat(Started()).ToList();
                if (sounds.Count > 0) Console.WriteLine("  sounds: " + string.Join(" ", sounds));
                Host.clipsAtPoint.Clear();
                if (Host.quit) { Console.WriteLine("application quit"); return; }
            }
        }

        static readonly Dictionary<AudioSource, int> plays = new Dictionary<AudioSource, int>();

        /// <summary>The clips that audio sources started since the last call.</summary>
        static List<string> Started()
        {
            List<string> started = new List<string>();
            foreach (AudioSource a in UnityEngine.Object.FindObjectsOfType<AudioSource>())
            {
                plays.TryGetValue(a, out int before);
                plays[a] = a.playCount;
                if (a.playCount > before && a.clip != null) started.Add(a.clip.name);
            }
            return started;
        }

        /// <summary>Runs the frames of one input line (see the format above).</summary>
        public static void Play(string line)
        {
            string[] tokens = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            int frames = 1;
            Host.keys.Clear();
            Host.buttons.Clear();
            Host.axes.Clear();
            Host.mouse = new bool[3];
            if (tokens.Length > 0 && tokens[0] == "idle")
                frames = tokens.Length > 1 ? int.Parse(tokens[1], C) : 1;
            else
                foreach (string token in tokens) Hold(token);
            for (int i = 0; i < frames; i++)
            {
                Host.Frame();
                Level.Restart();
            }
        }

        static void Hold(string token)
        {
            string[] kv = token.Split('=');
            switch (token)
            {
                case "w": Host.axes["Vertical"] = 1; return;
                case "s": Host.axes["Vertical"] = -1; return;
                case "a": Host.axes["Horizontal"] = -1; return;
                case "d": Host.axes["Horizontal"] = 1; return;
                case "Fire": case "Reload": case "Aim": case "Use": Host.buttons.Add(token); return;
                case "lmb": Host.mouse[0] = true; return;
                case "rmb": Host.mouse[1] = true; return;
                case "mmb": Host.mouse[2] = true; return;
                case "splash":
                    foreach (splash_screen sc in UnityEngine.Object.FindObjectsOfType<splash_screen>()) sc.StartGame();
                    return;
                case "intro":
                    foreach (camera_intro c in UnityEngine.Object.FindObjectsOfType<camera_intro>()) c.PlaceActor();
                    return;
                case "attack":
                    foreach (ZombieController z in UnityEngine.Object.FindObjectsOfType<ZombieController>())
                        if (z.enabled && z.GetComponent<Animator>().GetBool("Attack")) z.Attack();
                    return;
                case "continue": Level.Continue(); return;
            }
            if (kv.Length == 2 && kv[0] == "mouse")
            {
                string[] xy = kv[1].Split(',');
                Host.mousePosition = new Vector3(float.Parse(xy[0], C), float.Parse(xy[1], C), 0);
            }
            else if (kv.Length == 2 && kv[0] == "event")
            {
                string[] call = kv[1].Split(':');
                int dot = call[0].LastIndexOf('.');
                foreach (MonoBehaviour b in GameObject.Find(call[0].Substring(0, dot)).GetComponents<MonoBehaviour>())
                    Host.SendEvent(b, call[0].Substring(dot + 1), call.Length > 1 ? call[1] : null);
            }
            else if (kv.Length == 2 && kv[0] == "Language")
                PlayerPrefs.SetInt("Language", int.Parse(kv[1], C));
            else if (kv.Length == 2)
            {
                string axis = kv[0] == "MouseX" ? "Mouse X" : kv[0] == "MouseY" ? "Mouse Y" : kv[0] == "Scroll" ? "Mouse ScrollWheel" : kv[0];
                Host.axes[axis] = float.Parse(kv[1], C);
            }
            else if (char.IsLetter(token[0]) && Enum.TryParse(token, out KeyCode key))
                Host.keys.Add(key);
            else
                Console.Error.WriteLine("unknown token: " + token);
        }

        static string F(float v) { return v.ToString("0.0", C); }

        public static string Status()
        {
            string s = SceneManager.GetActiveScene().name;
            GameObject p = GameObject.FindGameObjectWithTag("Player");
            if (p == null) return s + " (no player) objects=[" + string.Join(",", UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(Named)) + "]";
            Vector3 pos = p.transform.position;
            PlayerController pc = p.GetComponent<PlayerController>();
            weapon_controller wc = p.GetComponent<weapon_controller>();
            Inventory inv = p.GetComponent<Inventory>();
            s += " pos=(" + pos.x.ToString("0.00", C) + "," + pos.y.ToString("0.00", C) + "," + pos.z.ToString("0.00", C) + ")";
            s += " yaw=" + (int)Math.Round(p.transform.eulerAngles.y) % 360;
            s += " hp=" + F(pc.hp) + " energy=" + F(pc.energy) + " fulness=" + F(pc.fulness);
            s += " weapon=" + (wc.currentWeapon == null ? "-" : wc.currentWeapon.name + " " + wc.currentWeapon.clipSize + "/" + wc.currentWeapon.clips);
            if (wc.currentWeapon != null && wc.currentWeapon.itemAsoc != null) s += " wear=" + wc.currentWeapon.itemAsoc.item_health.ToString("0.00", C);
            if (Camera.main != null && Camera.main.fieldOfView < 59.95f) s += " fov=" + F(Camera.main.fieldOfView);
            s += " inv=[" + string.Join(",", inv.getItems().Select(i => i.item_name_en + (i is Ammo a ? ":" + a.size : ""))) + "]";
            s += " money=" + inv.money;
            if (pc.hint != "") s += " hint=\"" + pc.hint.Replace("\n", "\\n") + "\"";
            s += " kills=" + pc.kills + Zombies(pos);
            return s;
        }

        /// <summary>" zombies=[name(x,z)health,..]" for the zombies within 25 of the player, or "".</summary>
        static string Zombies(Vector3 at)
        {
            List<string> near = new List<string>();
            foreach (GameObject z in GameObject.FindGameObjectsWithTag("Zombie"))
            {
                Vector3 q = z.transform.position;
                if (Vector3.Distance(q, at) > 25) continue;
                ZombieController a = z.GetComponent<ZombieController>();
                zombie_controller b = z.GetComponent<zombie_controller>();
                near.Add(z.name.Replace("(Clone)", "") + "(" + F(q.x) + "," + F(q.z) + ")" + (a != null ? a.health : b != null ? b.health : 0));
            }
            return near.Count == 0 ? "" : " zombies=[" + string.Join(",", near) + "]";
        }

        /// <summary>A root object's name, with the size of the picture its UI Image shows.</summary>
        static string Named(Transform t)
        {
            UnityEngine.UI.Image i = t.GetComponent<UnityEngine.UI.Image>();
            return t.name + (i != null && i.sprite != null ? ":" + i.sprite.texture.width + "x" + i.sprite.texture.height : "");
        }

        public static string Gui()
        {
            List<string> seen = new List<string>();
            foreach (GuiRecord r in Host.gui)
            {
                string text = string.IsNullOrEmpty(r.text) && r.texture != null ? r.texture.name : r.text;
                if (string.IsNullOrEmpty(text)) continue;
                string t = r.kind + " \"" + text.Replace("\n", "\\n") + "\"";
                if (!seen.Contains(t)) seen.Add(t);
            }
            return string.Join(" | ", seen);
        }
    }
}
