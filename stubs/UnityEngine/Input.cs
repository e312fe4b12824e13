// Stand-in for the Unity engine: Input (read from what the host holds this frame), KeyCode, Time,
// Screen, Cursor, PlayerPrefs (in memory) and Application.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Keys, buttons and mouse buttons are snapshots copied from the host each frame, so Down and
    /// Up come from comparing this frame with the last.
    /// </summary>
    public enum KeyCode
    {
        None, Tab, Escape, Space, LeftShift, Alpha1, Alpha2, Alpha3, Alpha4, E, F1
    }

    public static class Input
    {
        static HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();
        static HashSet<string> buttons = new HashSet<string>(), lastButtons = new HashSet<string>();
        static bool[] mouse = new bool[3], lastMouse = new bool[3];

        internal static void Reset()
        {
            keys.Clear(); lastKeys.Clear(); buttons.Clear(); lastButtons.Clear();
            mouse = new bool[3]; lastMouse = new bool[3];
        }

        internal static void NextFrame()
        {
            lastKeys = keys; keys = new HashSet<KeyCode>(Host.keys);
            lastButtons = buttons; buttons = new HashSet<string>(Host.buttons);
            lastMouse = mouse; mouse = (bool[])Host.mouse.Clone();
        }

        public static Vector3 mousePosition { get { return Host.mousePosition; } }

        public static float GetAxis(string axisName) { return Host.axes.TryGetValue(axisName, out float v) ? v : 0; }

        public static bool GetButton(string buttonName) { return buttons.Contains(buttonName); }

        public static bool GetButtonDown(string buttonName) { return buttons.Contains(buttonName) && !lastButtons.Contains(buttonName); }

        public static bool GetKey(KeyCode key) { return keys.Contains(key); }

        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !lastKeys.Contains(key); }

        public static bool GetKeyUp(KeyCode key) { return !keys.Contains(key) && lastKeys.Contains(key); }

        public static bool GetMouseButton(int button) { return mouse[button]; }

        public static bool GetMouseButtonDown(int button) { return mouse[button] && !lastMouse[button]; }

        public static bool GetMouseButtonUp(int button) { return !mouse[button] && lastMouse[button]; }
    }

    public static class Time
    {
        public static float time, deltaTime, unscaledTime;
        public static float timeScale = 1;
        public const float fixedDeltaTime = 0.02f;

        internal static void Reset() { time = 0; deltaTime = 0; unscaledTime = 0; timeScale = 1; }
    }

    public static class Screen
    {
        public static int width = 1920, height = 1080;
        public static bool fullScreen = true;
    }

    public enum CursorLockMode { None, Locked }

    public enum CursorMode { Auto }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
        /// <summary>
        /// Does nothing here, unlike Unity, which changes the cursor image.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory and are never written to disk, unlike Unity, which keeps them
        /// between runs.
        /// </summary>
        internal static readonly Dictionary<string, int> prefs = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue) { return prefs.TryGetValue(key, out int v) ? v : defaultValue; }

        public static void SetInt(string key, int value) { prefs[key] = value; }
    }

    public static class Application
    {
        public static string dataPath { get { return Path.Combine(System.AppContext.BaseDirectory, "Data"); } }

        public static void Quit() { Host.quit = true; }

        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
    }
}
