using System.Linq;
using Example;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>Drives the example as a player would: typed lines, and clicks on what the GUI drew.</summary>
    public static class Play
    {
        public static PlayerController Pc { get { return Level.player.GetComponent<PlayerController>(); } }

        public static Inventory Inv { get { return Level.player.GetComponent<Inventory>(); } }

        public static weapon_controller Wc { get { return Level.player.GetComponent<weapon_controller>(); } }

        public static PlayerDiary Diary { get { return Level.player.GetComponent<PlayerDiary>(); } }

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

        /// <summary>The screen point (pixels, y up) at the middle of the last drawn control with that text.</summary>
        public static string At(string text)
        {
            GuiRecord r = Host.gui.Last(g => g.text == text);
            return "mouse=" + (r.rect.x + r.rect.width / 2) + "," + (Screen.height - r.rect.y - r.rect.height / 2);
        }

        /// <summary>Presses and releases the left button over the control that shows the text.</summary>
        public static void Click(string text)
        {
            string at = At(text);
            Lines(at + " lmb", at);
        }
    }
}
