// Stand-in for the Unity engine: animation, audio, camera, textures, materials and gizmos.
// Clips only have a length: Animation plays for that much game time, AudioSource for that much
// real time (always while looping). Nothing is drawn or heard.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length = 1;
    }

    public class Animation : Behaviour
    {
        Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        [System.NonSerialized] string playing;
        [System.NonSerialized] float endTime;

        public void AddClip(AnimationClip clip, string newName)
        {
            clips = new Dictionary<string, AnimationClip>(clips);
            clips[newName] = clip;
        }

        public AnimationClip GetClip(string name) { return clips.TryGetValue(name, out AnimationClip clip) ? clip : null; }

        public bool isPlaying { get { return playing != null && Time.time < endTime - 1e-5f; } }

        public bool IsPlaying(string name) { return isPlaying && playing == name; }

        public bool Play(string animation)
        {
            AnimationClip clip = GetClip(animation);
            if (clip == null) return false;
            playing = animation;
            endTime = Time.time + clip.length;
            return true;
        }

        /// <summary>
        /// CrossFade here starts the clip at once with no fade, the same as Play, while Unity
        /// blends from the current animation over a fade time.
        /// </summary>
        public void CrossFade(string animation) { Play(animation); }

        public void Stop() { playing = null; }
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash;
    }

    public class Animator : Behaviour
    {
        [System.NonSerialized] Dictionary<string, object> parameters = new Dictionary<string, object>();
        [System.NonSerialized] public string state = "";
        public readonly List<string> triggers = new List<string>();

        public void SetBool(string name, bool value) { parameters[name] = value; }

        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }

        public void SetTrigger(string name) { triggers.Add(name); }

        /// <summary>
        /// The state switches at once and transitionDuration is ignored here, while Unity blends
        /// into the new state over that duration.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration) { state = stateName; }

        [System.NonSerialized] public bool stopped;

        public void Stop() { stopped = true; }

        /// <summary>The state's hash, from the stand-in's own string hash (FNV-1a) of its full path.</summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            int hash = unchecked((int)2166136261);
            foreach (char c in "Base Layer." + state) hash = unchecked((hash ^ c) * 16777619);
            return new AnimatorStateInfo { fullPathHash = hash };
        }
    }

    public class AudioClip : Object
    {
        public float length;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        public float volume = 1;
        [System.NonSerialized] bool playing;
        [System.NonSerialized] float endTime;
        [System.NonSerialized] public int playCount;

        public bool isPlaying { get { return playing && clip != null && (loop || Time.unscaledTime < endTime - 1e-5f); } }

        public void Play()
        {
            playing = true;
            playCount++;
            endTime = Time.unscaledTime + (clip == null ? 0 : clip.length);
        }

        public void Stop() { playing = false; }

        /// <summary>
        /// The clip is only recorded in Host.clipsAtPoint here, while Unity creates a temporary
        /// object with an AudioSource at the position, plays the clip and destroys the object when
        /// it ends.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { Host.clipsAtPoint.Add(clip); }
    }

    public static class AudioListener
    {
        public static bool pause;
        public static float volume = 1;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in World.Live())
                    if (go.tag == "MainCamera" && go.GetComponent<Camera>() is Camera c && c.enabled) return c;
                return null;
            }
        }

        /// <summary>A pinhole projection through the screen point (pixels, y up).</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = (float)System.Math.Tan(fieldOfView * System.Math.PI / 360);
            float x = (position.x / Screen.width * 2 - 1) * tan * Screen.width / Screen.height;
            float y = (position.y / Screen.height * 2 - 1) * tan;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1));
        }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public enum TextureFormat { ARGB32 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        /// <summary>Reads the picture's size from its PNG or JPEG header; false when it is neither.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data.Length > 24 && data[0] == 0x89 && data[1] == 'P')
            {
                width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
                height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
                return true;
            }
            for (int i = 2; data.Length > 1 && data[0] == 0xFF && data[1] == 0xD8 && i + 8 < data.Length;)
            {
                if (data[i] != 0xFF) return false;
                byte marker = data[i + 1];
                if (marker >= 0xC0 && marker <= 0xC3)
                {
                    height = data[i + 5] << 8 | data[i + 6];
                    width = data[i + 7] << 8 | data[i + 8];
                    return true;
                }
                i += 2 + (data[i + 2] << 8 | data[i + 3]);
            }
            return false;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;

        /// <summary>
        /// The rect and pivot are ignored here, while Unity builds the sprite from that part of the
        /// texture around that pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
    }

    public enum MaterialGlobalIlluminationFlags { None, RealtimeEmissive }

    public class Material : Object
    {
        public MaterialGlobalIlluminationFlags globalIlluminationFlags;
        public readonly HashSet<string> keywords = new HashSet<string>();
        public readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void EnableKeyword(string keyword) { keywords.Add(keyword); }

        public void SetColor(string name, Color value) { colors[name] = value; }

        /// <summary>
        /// SetFloat ignores both arguments in this stub, unlike Unity, which sets the named float
        /// property on the material.
        /// </summary>
        public void SetFloat(string name, float value) { }
    }

    public class MeshRenderer : Component
    {
        public Material[] materials = new Material[0];
    }

    public static class Gizmos
    {
        public static Color color;

        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
