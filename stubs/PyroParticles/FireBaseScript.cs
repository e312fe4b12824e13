// Stand-in for the outside fire-effect package's bases that the scripts derive from and call,
// written from their callers: an effect that runs for Duration seconds and then stops itself,
// and a looping audio source that fades in on Play and out on Stop.
using UnityEngine;

namespace DigitalRuby.PyroParticles
{
    public interface ICollisionHandler
    {
        void HandleCollision(GameObject obj, Collision collision);
    }

    public class FireBaseScript : MonoBehaviour
    {
        public AudioSource AudioSource;
        public float StartTime = 1.0f;
        public float StopTime = 3.0f;
        public float Duration = 2.0f;
        [HideInInspector] public bool Stopping;
        float elapsed;

        protected virtual void Awake() { }

        protected virtual void Start() { }

        protected virtual void Update()
        {
            elapsed += Time.deltaTime;
            if (!Stopping && elapsed >= StartTime + Duration) Stop();
        }

        /// <summary>Ends the effect: its object is removed once the stop time has passed.</summary>
        public virtual void Stop()
        {
            if (Stopping) return;
            Stopping = true;
            Invoke("Remove", StopTime);
        }

        void Remove() { Destroy(gameObject); }
    }

    public class LoopingAudioSource
    {
        public AudioSource AudioSource { get; private set; }
        readonly float startLength, stopLength;
        float targetVolume;

        public LoopingAudioSource(MonoBehaviour script, AudioSource audioSource, float startMultiplier, float stopMultiplier)
        {
            AudioSource = audioSource;
            startLength = startMultiplier;
            stopLength = stopMultiplier;
        }

        public void Play()
        {
            if (AudioSource == null) return;
            targetVolume = 1;
            AudioSource.volume = 0;
            AudioSource.loop = true;
            AudioSource.Play();
        }

        public void Stop() { targetVolume = 0; }

        public void Update()
        {
            if (AudioSource == null || !AudioSource.isPlaying) return;
            float length = targetVolume > AudioSource.volume ? startLength : stopLength;
            float step = length <= 0 ? 1 : Time.deltaTime / length;
            AudioSource.volume = targetVolume > AudioSource.volume
                ? Mathf.Min(targetVolume, AudioSource.volume + step) : Mathf.Max(targetVolume, AudioSource.volume - step);
            if (targetVolume == 0 && AudioSource.volume == 0) AudioSource.Stop();
        }
    }
}
