// Stand-in for the Unity engine: the one static world (objects, prefabs, frame loop, invokes,
// destroys, scene loads) and the Host class through which the host program (example/, tests)
// builds scenes, feeds input, runs frames and reads what the GUI drew.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public struct GuiRecord
    {
        public string kind;
        public string text;
        public Texture texture;
        public Rect rect;
        public Color color;
    }

    public static class Host
    {
        public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static HashSet<string> buttons = new HashSet<string>();
        public static Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition;
        public static bool[] mouse = new bool[3];

        public static List<string> scenes = new List<string>();
        public static List<GuiRecord> gui = new List<GuiRecord>();
        public static List<AudioClip> clipsAtPoint = new List<AudioClip>();
        public static List<string> log = new List<string>();
        public static List<Exception> errors = new List<Exception>();
        public static bool echoLog = true;
        public static bool quit;

        /// <summary>Clears the whole world, as a fresh start of the engine.</summary>
        public static void Reset()
        {
            World.objects.Clear();
            World.destroyQueue.Clear();
            World.invokes.Clear();
            World.pendingScene = null;
            World.layers.Clear();
            World.layers.AddRange(new[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" });
            World.overlaps.Clear();
            World.fixedTime = 0;
            keys.Clear(); buttons.Clear(); axes.Clear(); mousePosition = Vector3.zero; mouse = new bool[3];
            Input.Reset();
            scenes.Clear(); gui.Clear(); clipsAtPoint.Clear(); log.Clear(); errors.Clear();
            quit = false;
            Time.Reset();
            PlayerPrefs.prefs.Clear();
            SceneManager.Reset();
            Screen.width = 1920; Screen.height = 1080; Screen.fullScreen = true;
            Cursor.visible = true; Cursor.lockState = CursorLockMode.None;
            AudioListener.pause = false; AudioListener.volume = 1;
        }

        /// <summary>A GameObject kept out of the scene: no callbacks, not found; Instantiate copies it in.</summary>
        public static GameObject Prefab(string name) { return new GameObject(name, true); }

        /// <summary>Creates scene objects with Awake held back until build returns, as a scene load does.</summary>
        public static void Build(Action build)
        {
            World.holdAwake++;
            try { build(); }
            finally { World.holdAwake--; }
            foreach (GameObject go in World.objects.ToList()) World.WakeUp(go);
        }

        public static void Frames(int count) { for (int i = 0; i < count; i++) Frame(); }

        /// <summary>One frame in Unity's order: FixedUpdate steps, Update, OnGUI, invokes, destroys, scene load.</summary>
        public static void Frame()
        {
            Input.NextFrame();
            // Every frame lasts exactly fixedDeltaTime scaled by timeScale, so at timeScale 1 each
            // Frame runs one FixedUpdate step; Unity instead measures deltaTime from real elapsed
            // time.
            Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            // unscaledTime advances by fixedDeltaTime each frame, whatever timeScale is, where
            // Unity uses real elapsed time.
            Time.unscaledTime += Time.fixedDeltaTime;
            float frameDelta = Time.deltaTime;
            while (World.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                World.fixedTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                World.Call("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = frameDelta;
            World.Call("Update");
            // No LateUpdate pass is run after Update here, unlike Unity, which calls LateUpdate on
            // every enabled script each frame.
            gui.Clear();
            GUI.BeginPass();
            // OnGUI runs once per frame in this stub, whereas Unity calls it at least twice per
            // frame (a layout pass and a repaint pass) and again for input events.
            World.Call("OnGUI");
            NavMeshAgent.Step(Time.deltaTime);
            World.RunInvokes();
            World.FlushDestroys();
            World.LoadPendingScene();
        }

        /// <summary>Calls a script method by name (with the event's argument, if any), as an animation event does.</summary>
        public static void SendEvent(Component target, string method, object argument = null) { World.Send(target as MonoBehaviour, method, argument); }
    }

    internal static class World
    {
        internal struct PendingInvoke
        {
            public MonoBehaviour target;
            public string method;
            public float due;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static readonly List<string> layers = new List<string>();
        internal static readonly HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>();
        internal static string pendingScene;
        internal static float fixedTime;
        internal static int holdAwake;

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static IEnumerable<GameObject> Live()
        {
            return objects.Where(g => !g.isPrefab && !g.destroyed && g.activeInHierarchy).ToList();
        }

        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            return methods[(type, name)] = found;
        }

        /// <summary>Calls a script method by name; an exception is logged and the frame goes on, as in Unity.</summary>
        internal static void Send(MonoBehaviour target, string name, object argument = null)
        {
            MethodInfo method = Method(target.GetType(), name);
            if (method == null) return;
            try
            {
                method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Host.errors.Add(e.InnerException);
                Debug.Log(e.InnerException);
            }
        }

        static bool Runs(MonoBehaviour b) { return b.enabled && !b.destroyed && b.gameObject.activeInHierarchy && !b.gameObject.isPrefab; }

        internal static void WakeUp(GameObject go)
        {
            if (holdAwake > 0 || go.isPrefab || !go.activeInHierarchy) return;
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (b.awoken || b.destroyed) continue;
                b.awoken = true;
                // Only Awake is sent here; Unity also calls OnEnable on each enabled script right
                // after its Awake, which this stub never does.
                Send(b, "Awake");
            }
            foreach (Transform child in go.transform.children.ToList()) WakeUp(child.gameObject);
        }

        /// <summary>Runs Start on every living script that has not started, then the named callback on each.</summary>
        internal static void Call(string name)
        {
            List<MonoBehaviour> behaviours = Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour b in behaviours)
            {
                if (!b.awoken || b.started || !Runs(b)) continue;
                b.started = true;
                Send(b, "Start");
            }
            foreach (MonoBehaviour b in behaviours)
                if (b.started && Runs(b)) Send(b, name);
        }

        internal static void Broadcast(GameObject go, string name, object argument)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
                if (Runs(b)) Send(b, name, argument);
        }

        internal static void RunInvokes()
        {
            List<PendingInvoke> due = invokes.Where(i => i.due <= Time.time + 1e-5f).OrderBy(i => i.due).ToList();
            invokes.RemoveAll(due.Contains);
            foreach (PendingInvoke i in due)
                if (!i.target.destroyed) Send(i.target, i.method);
        }

        internal static void FlushDestroys()
        {
            List<Object> queue = destroyQueue.ToList();
            destroyQueue.Clear();
            foreach (Object o in queue)
            {
                // Destroying a Transform is skipped without any message, whereas Unity refuses it
                // and logs an error.
                if (o is GameObject go) DestroyTree(go);
                else if (o is Component c && !(c is Transform))
                {
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                }
            }
            invokes.RemoveAll(i => i.target.destroyed);
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToList()) DestroyTree(child.gameObject);
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            objects.Remove(go);
        }

        internal static void MarkPrefab(GameObject go)
        {
            go.isPrefab = true;
            foreach (Transform child in go.transform.children) MarkPrefab(child.gameObject);
        }

        internal static void LoadPendingScene()
        {
            if (pendingScene == null) return;
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject go in objects.Where(g => !g.isPrefab && g.transform.parent == null && !g.transform.root.gameObject.keepOnLoad).ToList())
                DestroyTree(go);
            invokes.RemoveAll(i => i.target.destroyed);
            SceneManager.Activate(name);
        }

        // ---- Instantiate: copies a hierarchy and points references inside it at the copies ----

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyObjects(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
                if (pair.Key is Component from) CopyFields(from, pair.Value, from.GetType(), map);
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            WakeUp(copy);
            return map[original];
        }

        static GameObject CopyObjects(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, false);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelf = source.activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                Component clone = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.owner = copy;
                copy.components.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform.children)
                CopyObjects(child.gameObject, map).transform.SetParent(copy.transform);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            return copy;
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            // The engine's own components keep all their state; scripts keep what Unity serializes.
            if (f.DeclaringType.Assembly == typeof(World).Assembly) return true;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Transform)) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f) && f.Name != "awoken" && f.Name != "started"
                        && (CopyValue(f.GetValue(from), map, out object value) || t.Assembly == typeof(World).Assembly))
                        f.SetValue(to, value);
            }
        }

        /// <summary>Copies a field's value as Unity's serializer would; false for what it does not keep.</summary>
        static bool CopyValue(object value, Dictionary<Object, Object> map, out object copy)
        {
            copy = value;
            if (value == null || value is string || value.GetType().IsValueType) return true;
            if (value is Object o)
            {
                if (map.TryGetValue(o, out Object mapped)) copy = mapped;
                return true;
            }
            Type type = value.GetType();
            if (value is Array array)
            {
                Array items = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    if (CopyValue(array.GetValue(i), map, out object item)) items.SetValue(item, i);
                copy = items;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                System.Collections.IList items = (System.Collections.IList)Activator.CreateInstance(type);
                foreach (object element in (System.Collections.IList)value)
                    items.Add(CopyValue(element, map, out object item) ? item : null);
                copy = items;
                return true;
            }
            // A [Serializable] class declared inside a namespace is not copied, so the clone keeps
            // its own constructed value; Unity serializes such classes whatever namespace they are
            // in.
            if (!type.IsDefined(typeof(SerializableAttribute), false) || type.Namespace != null) return false;
            copy = Activator.CreateInstance(type, true);
            CopyFields(value, copy, type, map);
            return true;
        }
    }
}
