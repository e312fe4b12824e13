/*
 * Runs a fire effect that lasts with looping sound. Awake wraps the audio source and its start and
 * stop times in a LoopingAudioSource and sets a very long Duration. Start plays the sound, Update
 * advances it every frame, and Stop stops the audio before the base stop.
 */
using UnityEngine;

namespace DigitalRuby.PyroParticles
{
    public class FireConstantBaseScript : FireBaseScript
    {
        protected override void Awake()
        {
            base.Awake();
            // Created in Awake so that Start and Update always find it.
            this.LoopingAudioSource = new LoopingAudioSource(this, this.AudioSource, this.StartTime, this.StopTime);
            this.Duration = 1000000000f;
        }

        protected override void Update()
        {
            base.Update();
            this.LoopingAudioSource.Update();
        }

        protected override void Start()
        {
            base.Start();
            this.LoopingAudioSource.Play();
        }

        public override void Stop()
        {
            this.LoopingAudioSource.Stop();
            base.Stop();
        }

        [HideInInspector]
        public LoopingAudioSource LoopingAudioSource;
    }
}
