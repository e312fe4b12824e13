namespace Game.Tests
{
    /// <summary>Drives the example as a player would: typed lines, and clicks on what the GUI drew.</summary>
    public static class Play
    {
        /// <summary>The player of the scene now (a Continue or a level exit brings another).</summary>
        public static GameObject Player { get { return GameObject.FindGameObjectWithTag("Player"); } }

        public static PlayerController Pc { get { return Player.GetComponent<PlayerController>(); } }

        public static Inventory Inv { get { return Player.GetComponent<Inventory>(); } }

        public static weapon_controller Wc { get { return Player.GetComponent<weapon_controller>(); } }

        public static PlayerDiary Diary { get { return Player.GetComponent<PlayerDiary>(); } }

        /// <summary>The names of the items in the backpack.</summary>
        public static string Held { get { return string.Join(",", Inv.getItems().Select(i => i.item_name)); } }

        /// <summary>Builds the first level (or the named scene) quietly.</summary>
        public static void Start(string scene = "lab_01")
        {
            Level.Start(scene);
            Host.echoLog = false;
        }

        /// <summary>Builds the first level and takes the starting diary out, for tests that fill the backpack from its first square.</summary>
        public static void StartEmpty()
        {
            Start();
            Inv.clearCells(Inv.getItems().Single());
        }

        public static void Lines(params string[] lines)
        {
            foreach (string line in lines) Program.Play(line);
        }

        public static string[] Repeat(string line, int n) { return Enumerable.Repeat(line, n).ToArray(); }

        /// <summary>A copy of a prefab's item, lying in the level.</summary>
        public static Item Make(string prefab) { return ((GameObject)Object.Instantiate(Level.prefabs[prefab])).GetComponent<Item>(); }

        /// <summary>Puts a copy of a prefab into the backpack as a pickup does.</summary>
        public static Item Give(string name)
        {
            GameObject g = (GameObject)Object.Instantiate(Level.prefabs[name]);
            Assert.True(Inv.addItem(g.GetComponent<Item>(), -1, -1));
            Pc.deactivateItem(g);
            return g.GetComponent<Item>();
        }

        public static bool Shown(string text) { return Host.gui.Any(g => g.text == text); }

        public static bool Drawn(Texture t) { return Host.gui.Any(g => g.texture == t); }

        /// <summary>The mouse token for the middle of a drawn rect (pixels, y up).</summary>
        public static string At(Rect r) { return System.FormattableString.Invariant($"mouse={r.x + r.width / 2},{Screen.height - r.y - r.height / 2}"); }

        /// <summary>The mouse token for the middle of the last drawn control with that text.</summary>
        public static string At(string text) { return At(Host.gui.Last(g => g.text == text).rect); }

        /// <summary>Presses and releases the left button over the control that shows the text.</summary>
        public static void Click(string text)
        {
            string at = At(text);
            Lines(at + " lmb", at);
        }
    }
}
