// Stand-in for the Unity engine: scenes. A load takes effect at the end of the frame: the objects
// not kept by DontDestroyOnLoad go, the scene becomes active, and sceneLoaded lets the host build
// what the scene holds (Awake held back until it is built). Names and indexes come from Host.scenes.
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        static Scene active;
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        internal static void Reset()
        {
            active = new Scene { name = "", buildIndex = -1 };
            sceneLoaded = null;
        }

        public static Scene GetActiveScene() { return active; }

        public static bool SetActiveScene(Scene scene) { active = scene; return true; }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { World.pendingScene = sceneName; }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            World.pendingScene = Host.scenes[sceneBuildIndex];
        }

        internal static void Activate(string name)
        {
            active = new Scene { name = name, buildIndex = Host.scenes.IndexOf(name) };
            Host.Build(() => sceneLoaded?.Invoke(active, LoadSceneMode.Single));
        }
    }
}
