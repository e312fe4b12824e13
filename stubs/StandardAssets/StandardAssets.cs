// Stand-in for the outside Standard Assets pieces the scripts call, written from their callers:
// the cross-platform input (reads the engine stand-in's buttons) and the timed object destructor.
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static bool GetButtonDown(string name) { return Input.GetButtonDown(name); }
    }
}

namespace UnityStandardAssets.Utility
{
    /// <summary>Destroys its object timeOut seconds after it is first enabled.</summary>
    public class TimedObjectDestructor : MonoBehaviour
    {
        public float timeOut = 1.0f;
        bool armed;

        void Update()
        {
            if (armed) return;
            armed = true;
            Invoke("DestroyNow", timeOut);
        }

        void DestroyNow() { Destroy(gameObject); }
    }
}
