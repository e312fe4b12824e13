/*
 * Checks effects that run over frames: the pulsing highlight on usable objects, a looping fire
 * that outlasts its base effect until stopped, flames that report what they touch through the log,
 * and an object kept through a scene load. Glow reads the red channel of a material's
 * _EmissionColor, so a larger value means a brighter highlight.
 */
using DigitalRuby.PyroParticles;
using UnityEngine.SceneManagement;

namespace Game.Tests
{
    public class EffectTests
    {
        static float Glow(Material m) { return m.colors["_EmissionColor"].r; }

        [Fact]
        public void HighlightPulsesUntilDeactivated()
        {
            Play.Start("lab_02");
            // The test reads the first material of the computer's renderer, the one the highlight
            // writes to.
            Material m = Level.comp.GetComponent<MeshRenderer>().materials[0];
            Play.Lines("idle 30");
            Assert.Contains("_EMISSION", m.keywords);
            Assert.Equal(MaterialGlobalIlluminationFlags.RealtimeEmissive, m.globalIlluminationFlags);
            Assert.Equal(Color.white, m.colors["_Color"]);
            float glow = Glow(m);
            Play.Lines("idle 20");
            Assert.True(glow > 0 && Glow(m) > glow);   // the glow rises
            // Using the computer ends its highlight.
            Play.Lines("MouseX=30", "Use", "idle 5");
            // Once the highlight is removed, it leaves the emission colour at black.
            Assert.Equal(new Color(0, 0, 0, 255), m.colors["_EmissionColor"]);
            Assert.Null(Level.comp.GetComponent<Hightlighter>());

            // A chest (back right of the start) glows down to its lid's renderer until opened.
            Play.Start();
            GameObject chest = new GameObject("chest");
            chest.transform.position = new Vector3(1.1f, 1.6f, -1.1f);
            chest.AddComponent<BoxCollider>().size = new Vector3(0.6f, 0.6f, 0.6f);
            GameObject lid = new GameObject("lid");
            lid.transform.SetParent(chest.transform);
            Material lm = new Material();
            // The lid carries the only renderer, so a glow on its material shows the highlight
            // searches the chest's children.
            lid.AddComponent<MeshRenderer>().materials = new[] { lm };
            chest.AddComponent<Storage>().items = new[] { Level.prefabs["Medkit"] };
            Play.Lines("idle 30");
            Assert.True(Glow(lm) > 0);
            // Turning 45 degrees faces the chest. The use opens it and the empty line gives the
            // frame in which the inventory shows.
            Play.Lines("MouseX=45", "Use", "");
            Assert.True(Level.player.GetComponent<Inventory>().opened);
            Assert.Equal(new Color(0, 0, 0, 255), lm.colors["_EmissionColor"]);
            Assert.Null(chest.GetComponent<Hightlighter>());
            Assert.Empty(Host.errors);
        }

        [Fact]
        public void FireBurnsWithItsLoopingSoundUntilStopped()
        {
            Play.Start("lab_02");
            FireConstantBaseScript fire = Level.fire.GetComponent<FireConstantBaseScript>();
            AudioSource sound = Level.fire.GetComponent<AudioSource>();
            Play.Lines("");
            Assert.True(sound.isPlaying && sound.loop);
            // Far past the base effect's own 2 s it still burns.
            Play.Lines("idle 300");
            Assert.True(sound.isPlaying && !fire.Stopping && Level.fire != null);
            fire.Stop();
            // A hundred frames after Stop the sound still plays. After 55 more, the fire object
            // and its AudioSource are destroyed, and both compare null through Unity's ==.
            Play.Lines("idle 100");
            Assert.True(sound.isPlaying);
            Play.Lines("idle 55");
            Assert.True(Level.fire == null && sound == null);
            Assert.Empty(Host.errors);
        }

        [Fact]
        public void FlamesForwardWhatTheyTouch()
        {
            Play.Start("lab_02");
            // Forty forward steps stop short of the flames, and the four further steps bring the
            // player into them.
            Play.Lines(Play.Repeat("w", 40));
            Assert.DoesNotContain(Host.log, l => l.Contains("touched"));
            Play.Lines("w", "w", "w", "w");
            Assert.Equal("flames touched Player(Clone)", Host.log.Single(l => l.Contains("touched")));
        }

        [Fact]
        public void DontDestroyKeepsItsObjectThroughASceneLoad()
        {
            Play.Start();
            GameObject music = Level.soundtrack, storage = Level.storage;
            SceneManager.LoadScene("lab_02");
            Play.Lines("");
            Assert.Equal("lab_02", SceneManager.GetActiveScene().name);
            Assert.True(music != null && music.GetComponent<AudioSource>() != null);
            // The storage was not kept, so the load destroyed it while the soundtrack survived.
            Assert.True(storage == null);
        }
    }
}
