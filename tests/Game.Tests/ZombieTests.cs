/*
 * Scripted input lines go through Play.Lines to drive the running game, and each test then asserts
 * on zombie components, animator and animation state, nav agents, sounds and the player's health.
 * RunTo, GoToCorner and Aim turn goals into movement and mouse tokens. Until repeats frames, up to
 * a cap, until a condition holds. Tree walks a transform hierarchy so that Part and Bones can find
 * named parts and rigidbodies. Every test calls Play.Start first and seeds Random, so random
 * choices such as walking or running come out the same on each run. Every test ends by requiring
 * Host.errors to be empty.
 */
using System;
using System.Globalization;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Game.Tests
{
    /// <summary>The zombies, mostly in the example's zombie area to the right of lab_01's start (Level.Zombies).</summary>
    public class ZombieTests
    {
        /// <summary>
        /// This is read again on each use, so after every played frame it gives the player's
        /// current position, not a copy.
        /// </summary>
        static Vector3 P { get { return Level.player.transform.position; } }
        /// <summary>Turns to face +x (the zombie area) and runs until x passes the mark.</summary>
        static void RunTo(float x)
        {
            // This is one relative turn. Under Aim's scale of three degrees per unit, 30 is 90
            // degrees, so it faces +x only when the player starts at yaw 0. Within one degree of
            // 90, no turn is played.
            if (Math.Abs(Level.player.transform.eulerAngles.y - 90) > 1) Play.Lines("MouseX=30");
            // Walk and sprint are held for every frame, and the x mark is checked before each
            // frame. Only x is compared, so drifting in z does not end the run.
            Until(() => P.x >= x, "w LeftShift");
        }

        /// <summary>Runs to a free corner of the level, (14, -14), and faces -z.</summary>
        static void GoToCorner()
        {
            // The target is raised to 1.6, near eye height, so the aim comes out almost level
            // rather than pitched at the floor.
            Play.Lines(Aim(new Vector3(14, 1.6f, -14)));
            // Only the horizontal distance is tested, so y plays no part. The 0.21 tolerance lets
            // a sprinting player stop close to the corner.
            Until(() => new Vector2(P.x - 14, P.z + 14).magnitude < 0.21f, "w LeftShift");
            // The point lies 10 units along -z and slightly above the player, so the view turns to
            // -z with a small pitch.
            Play.Lines(Aim(P + new Vector3(0, 0.7f, -10)));
        }

        /// <summary>Plays the line frame by frame until the condition holds (at most 600 frames).</summary>
        static void Until(Func<bool> done, string line = "")
        {
            // The condition is checked before each frame, so no frame is played when it already
            // holds. The 601st check, after 600 played frames, fails the assertion.
            for (int i = 0; !done(); i++)
            {
                Assert.True(i < 600, "gave up waiting");
                // With the default empty line, frames pass with no keys held.
                Play.Lines(line);
            }
        }

        /// <summary>The Mouse X and Y tokens that turn the view onto a point, as a player aims.</summary>
        static string Aim(Vector3 at)
        {
            Transform cam = Camera.main.transform;
            Vector3 d = at - cam.position;
            // Unity's yaw 0 points along +z, hence Atan2(x, z). The player's current yaw is
            // subtracted because the mouse turn is relative.
            double yaw = Math.Atan2(d.x, d.z) * 180 / Math.PI - Level.player.transform.eulerAngles.y;
            // This brings the turn into [-180, 180), so the shorter way is taken. For example, a
            // raw 350 becomes (350 + 540) % 360 - 180 = -10. The raw value lies in (-540, 180], so
            // adding 540 keeps the operand of % positive.
            yaw = (yaw + 540) % 360 - 180;
            // In Unity, positive pitch looks down, so a point above the camera gets a negative
            // pitch.
            double pitch = -Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z)) * 180 / Math.PI;
            // This reads the camera's current pitch from its forward vector, in the same sign
            // convention as the target pitch.
            double now = -Math.Asin(cam.forward.y) * 180 / Math.PI;
            // Both turns are divided by three, the same scale RunTo relies on. The invariant
            // culture keeps the decimal separator a point on every machine.
            return string.Format(CultureInfo.InvariantCulture, "MouseX={0} MouseY={1}", yaw / 3, (now - pitch) / 3);
        }

        /// <summary>
        /// Returns the world position of the first transform in the hierarchy with that exact name,
        /// the root included. First throws when no part has the name.
        /// </summary>
        static Vector3 Part(GameObject zombie, string name)
        {
            return Tree(zombie.transform).First(t => t.name == name).position;
        }

        static System.Collections.Generic.IEnumerable<Transform> Tree(Transform t)
        {
            // This is a lazy depth-first walk in pre-order: the root comes first, then each
            // child's whole subtree in child index order.
            return new[] { t }.Concat(Enumerable.Range(0, t.childCount).SelectMany(i => Tree(t.GetChild(i))));
        }

        static Rigidbody[] Bones(GameObject zombie)
        {
            // Rigidbodies come back in Tree order, so Bones(x)[0] in later tests is the first one
            // found from the root down.
            return Tree(zombie.transform).Select(t => t.GetComponent<Rigidbody>()).Where(b => b != null).ToArray();
        }

        /// <summary>Draws a pistol as equipping it in the weapon slot does.</summary>
        static void Arm()
        {
            // The pistol is created inactive, then activated through its Item component. The 30
            // idle frames let it be ready before any Fire token.
            GameObject pistol = (GameObject)Object.Instantiate(Level.prefabs["Pistol"]);
            pistol.SetActive(false);
            pistol.GetComponent<Item>().activate(true);
            Play.Lines("idle 30");
        }

        static GameObject Wall(Vector3 at, Vector3 size)
        {
            // The wall is a bare box collider with no renderer. It is enough to block movement and
            // the rays the zombies cast.
            GameObject wall = new GameObject("wall");
            wall.transform.position = at;
            wall.AddComponent<BoxCollider>().size = size;
            return wall;
        }

        [Fact]
        public void AnimatorZombieEatsThenHuntsAndItsAttackHitsThePlayer()
        {
            Play.Start();
            // The seed fixes whether the woken zombie walks or runs, which is checked below.
            Random.InitState(3);
            GameObject z = Level.sleeper;
            ZombieController zc = z.GetComponent<ZombieController>();
            Animator anim = z.GetComponent<Animator>();
            NavMeshAgent agent = z.GetComponent<NavMeshAgent>();
            AudioSource voice = z.transform.Find("sound").GetComponent<AudioSource>();
            Play.Lines("idle 2");
            // While it is still asleep, the sleeper plays its eat clip on a loop from the "sound"
            // child.
            Assert.True(anim.GetBool("Eat") && voice.loop && voice.isPlaying);
            Assert.Same(zc.eatSound, voice.clip);

            RunTo(10.5f);   // the enabler wakes it, and the player is within findDistance
            Play.Lines("");
            Assert.True(agent.enabled);
            // On waking, findDistance is raised to int.MaxValue, so the zombie keeps hunting
            // however far away the player goes.
            Assert.Equal(int.MaxValue, zc.findDistance);
            Assert.False(voice.loop || anim.GetBool("Eat"));
            Assert.False(voice.isPlaying && voice.clip == zc.eatSound);
            Assert.True(Vector3.Distance(agent.destination, P) < 0.01f);
            bool runs = anim.GetBool("Run");
            // Exactly one of Run and Walk is set, and the agent speed has to match the one chosen.
            Assert.NotEqual(runs, anim.GetBool("Walk"));
            Assert.Equal(runs ? zc.runSpeed : zc.speed, agent.speed);

            Play.Lines("idle 40");
            Assert.True(anim.GetBool("Attack"));
            Assert.False(anim.GetBool("Run") || anim.GetBool("Walk"));
            Assert.False(agent.enabled);
            Assert.Equal(0, agent.speed);
            Vector3 to = P - z.transform.position;
            // Atan2 gives (-180, 180], and adding 360 and taking % 360 maps it onto
            // eulerAngles.y's [0, 360). Precision 0 compares rounded whole degrees.
            Assert.Equal((Math.Atan2(to.x, to.z) * 180 / Math.PI + 360) % 360, z.transform.eulerAngles.y, 0);
            float hp = Pc.hp;
            Play.Lines("attack");
            Assert.InRange(hp - Pc.hp, 9.9f, 14);   // 10 to 14, less what the player healed this frame
            Assert.Empty(Host.errors);
        }

        [Fact]
        public void LyingZombieStandsUpOnSightAndAttackNeedsTheHeadRayToReachThePlayer()
        {
            Play.Start();
            Random.InitState(1);
            GoToCorner();
            // The zombie stands 13 units along -z, straight ahead, because GoToCorner left the
            // player facing -z.
            GameObject z = (GameObject)Object.Instantiate(Level.zombiePrefab, P + new Vector3(0, 0, -13), Quaternion.identity);
            ZombieController zc = z.GetComponent<ZombieController>();
            Animator anim = z.GetComponent<Animator>();
            NavMeshAgent agent = z.GetComponent<NavMeshAgent>();
            // Both fields are set before any frame has played, so the zombie's start logic already
            // sees them.
            zc.layAtStart = true;
            zc.findDistance = 10;
            Play.Lines("idle 2");
            Assert.Contains("Lay", anim.triggers);
            Assert.False(agent.enabled || anim.GetBool("StandUp"));
            float hp = Pc.hp;
            zc.Attack();   // the attack animation's event, out of attackDistance
            Assert.Equal(hp, Pc.hp);

            // Walking forward along -z closes in until the distance falls within findDistance 10.
            Until(() => anim.GetBool("StandUp"), "w");   // into findDistance
            Assert.True(agent.enabled);
            Assert.Equal(0, agent.speed);   // standing up this frame
            Until(() => anim.GetBool("Attack"));
            // A thin pillar, 0.3 wide and 4 tall, stands at the midpoint between the two and
            // blocks the head ray, so the next attack does no damage.
            GameObject wall = Wall((P + z.transform.position) / 2, new Vector3(0.3f, 4, 0.3f));
            Play.Lines("attack");
            Assert.Equal(hp, Pc.hp);
            Object.Destroy(wall);
            // Object.Destroy takes effect at the end of the frame, so an empty frame is played
            // before the attack that should now land.
            Play.Lines("", "attack");
            Assert.True(Pc.hp < hp);
            Assert.Empty(Host.errors);
        }

        [Fact]
        public void ShotAnimatorZombieIsHurtAlarmsWakesThenDiesAndIsRemoved()
        {
            Play.Start();
            Random.InitState(5);
            Arm();
            GameObject z = Level.sleeper;
            ZombieController zc = z.GetComponent<ZombieController>();
            Animator anim = z.GetComponent<Animator>();
            bool died = false;
            zc.OnDeath += () => died = true;
            // A neighbour within loudness that has not noticed the player.
            GameObject n = (GameObject)Object.Instantiate(Level.zombiePrefab, new Vector3(16, 0.9f, 4), Quaternion.identity);
            // At findDistance 1 this zombie cannot notice the player on its own. The int.MaxValue
            // asserted later can only come from the alarm.
            n.GetComponent<ZombieController>().findDistance = 1;

            RunTo(6);   // 8 away: the hurt zombie's 7-unit ray does not reach the player, so it alarms
            Play.Lines(Aim(Part(z, "L Hand")) + " Fire");
            Assert.Equal(95, zc.health);   // a quarter of the pistol's 20 on a hand
            Assert.Equal("Hit", anim.state);
            // Being shot removes the enabler and turns the controller on, even though the player
            // was never seen.
            Assert.Null(z.GetComponent<zombie_enabler>());
            Assert.True(zc.enabled);
            Assert.Equal(int.MaxValue, n.GetComponent<ZombieController>().findDistance);

            // The 10 idle frames come before the head shot, which takes the remaining 95 health.
            Play.Lines("idle 10", Aim(Part(z, "Head")) + " Fire");
            Assert.True(died);
            // Unity overloads == so that a destroyed component compares equal to null.
            Assert.True(zc == null);
            Assert.Null(z.GetComponent<CapsuleCollider>());
            Assert.True(z.GetComponent<UnityStandardAssets.Utility.TimedObjectDestructor>().enabled);
            Assert.True(anim.stopped);
            Assert.False(z.GetComponent<AudioSource>().isPlaying);
            AudioSource voice = z.transform.Find("sound").GetComponent<AudioSource>();
            Assert.True(!voice.isPlaying || voice.clip.name.StartsWith("zombie_death"));
            // Each ragdoll bone has to be physical and moved onto the ignore layer.
            foreach (Rigidbody bone in Bones(z))
            {
                Assert.False(bone.isKinematic);
                Assert.Equal(Level.ignoreLayer, bone.gameObject.layer);
            }
            Vector3 at = z.transform.position;   // shot dead while walking up, it moves no more
            Play.Lines("idle 30");
            Assert.Equal(at, z.transform.position);
            Play.Lines("idle 30");
            // The body object is gone after 60 frames, once the enabled timed destructor has run.
            Assert.True(z == null);
            Assert.Empty(Host.errors);
        }

        [Fact]
        public void AnimationZombieWaitsWandersChasesAttacksAndGivesUp()
        {
            Play.Start();
            Random.InitState(2);
            GoToCorner();
            GameObject z = (GameObject)Object.Instantiate(Level.zombie2Prefab, P + new Vector3(0, 0, -16), Quaternion.identity);
            zombie_move m = z.GetComponent<zombie_move>();
            NavMeshAgent agent = z.GetComponent<NavMeshAgent>();
            Animation anim = z.GetComponent<Animation>();
            // A walkPeriod of 10 lets a wander point be picked within a few frames of the start
            // delay.
            m.walkPeriod = 10;
            Play.Lines("");
            Assert.Equal(0, agent.speed);   // the start delay
            // It wanders to random points within 4 + stoppingDistance.
            Until(() => agent.hasPath && Vector3.Distance(agent.destination, z.transform.position) > 2);
            Vector3 at = z.transform.position;
            Assert.True(Vector3.Distance(agent.destination, at) <= 4 + 1.5f);
            Play.Lines("");
            // One frame later it is already closer to its destination, so it really moves.
            Assert.True(Vector3.Distance(agent.destination, z.transform.position) < Vector3.Distance(agent.destination, at));
            Until(() => agent.speed == 0);   // there it stands until the next point

            m.useRaycast = true;   // it must also see the player from its head
            // The 30-unit-wide wall across the path blocks the head ray between the player and the
            // zombie.
            GameObject wall = Wall(P + new Vector3(0, 0, -9), new Vector3(30, 4, 0.2f));
            Until(() => Vector3.Distance(P, z.transform.position) < m.findDistance - 1, "w");
            Assert.False(m.player_visible);
            Object.Destroy(wall);
            Until(() => m.player_visible);
            Assert.True(Vector3.Distance(agent.destination, P) < 0.2f);
            Play.Lines("");
            string[] chase = { "shamble", "run", "zombieRun", "walk" };
            // Takes the first chase animation that is playing. First throws when none of the four
            // is playing.
            string playing = chase.First(anim.IsPlaying);
            Assert.Equal(playing == "run" || playing == "zombieRun" ? m.runSpeed : m.speed, agent.speed);

            float hp = Pc.hp;
            Until(() => Pc.hp != hp);
            Assert.Equal(hp - m.damage, Pc.hp, 0);
            Assert.True(anim.IsPlaying("attack1") || anim.IsPlaying("attack2"));
            int frames = 0;
            for (hp = Pc.hp; Pc.hp < hp + 1 && frames < 200; frames++) { hp = Math.Min(hp, Pc.hp); Play.Lines(""); }
            Assert.InRange(frames, m.attack_interval, 200);   // the next blow comes attack_interval frames at the earliest

            Until(() => !m.player_visible, "s LeftShift");   // run away beyond findDistance
            // Losing the player sets its destination to its own position, so it stops.
            Assert.True(Vector3.Distance(agent.destination, z.transform.position) < 0.1f);
            Assert.Empty(Host.errors);
        }

        [Fact]
        public void AnimationZombieBreaksTheClosedDoorThenDiesToShotsAndCountsAKill()
        {
            Play.Start();
            Random.InitState(4);
            Arm();
            Object.Destroy(Level.sleeper);   // out of the line of fire
            Object.Destroy(Level.zombiePoint);
            BasicDoor door = Level.basicDoor.GetComponent<BasicDoor>();
            // At 20 health the door opens after a few blows, well within Until's cap.
            door.health = 20;
            GameObject z = Level.doorZombie;
            zombie_move m = z.GetComponent<zombie_move>();
            zombie_controller zc = z.GetComponent<zombie_controller>();
            // A one-second timeout lets the body be removed within the 60 idle frames at the end.
            zc.destroyTimeOut = 1;
            int deaths = 0;
            zc.OnDeath += () => deaths++;

            RunTo(24);   // within findDistance: it comes to the door and hits it
            Until(() => door.health < 20);
            // While it hits the door, the zombie's target is its own transform.
            Assert.Same(z.transform, m.target);
            Assert.Contains(zc.woodHit, Host.clipsAtPoint);
            int frames = 0;
            // Counts frames from the first blow until the door reports opened.
            for (; !door.opened; frames++) Play.Lines("");
            Assert.InRange(frames, 95, 105);   // a blow every hundred physics steps
            // The opened door's rigidbody is left free to fall.
            Assert.False(Level.basicDoor.GetComponent<Rigidbody>().isKinematic);
            Play.Lines("");
            // One frame after the door opens, the target switches to the player.
            Assert.Same(Level.player.transform, m.target);

            Until(() => Vector3.Distance(P, z.transform.position) <= 5);
            Play.Lines(Aim(Part(z, "L Hand")) + " Fire");
            Assert.Equal(95, zc.health);
            // The hand shot raises both findDistance and seeDistance to int.MaxValue.
            Assert.Equal(int.MaxValue, m.findDistance);
            Assert.Equal(int.MaxValue, m.seeDistance);
            Play.Lines("idle 10", Aim(Part(z, "Bip01 Head")) + " Fire");
            Assert.Equal(1, deaths);
            // The death counts one kill for the player.
            Assert.Equal(1, Pc.kills);
            Assert.False(m.enabled || z.GetComponent<NavMeshAgent>().enabled || z.GetComponent<AudioSource>().enabled);
            Assert.False(z.GetComponent<Animation>().isPlaying);
            Assert.Same(zc.death_sounds[0], z.transform.Find("sound").GetComponent<AudioSource>().clip);
            Assert.All(Bones(z), b => Assert.False(b.isKinematic));
            Play.Lines("idle 60");
            Assert.True(z == null);
            Assert.Empty(Host.errors);
        }

        [Fact]
        public void EnablerNeedsTheHeadRayOrOnlyDistanceAndKeepsAShotDeadBodyLimp()
        {
            Play.Start();
            Random.InitState(1);
            Arm();
            GameObject z = Level.sleeper;
            // This wall at x = 12 stands between the player at x 10.5 and the sleeper, so the
            // enabler's head ray is blocked.
            GameObject wall = Wall(new Vector3(12, 1, 1), new Vector3(0.2f, 4, 4));
            RunTo(10.5f);
            Play.Lines("idle 3");
            Assert.False(z.GetComponent<ZombieController>().enabled);
            Assert.NotNull(z.GetComponent<zombie_enabler>());
            Object.Destroy(wall);
            // Two frames pass: one for the destroy to take effect, one for the enabler to see the
            // player.
            Play.Lines("", "");
            Assert.True(z.GetComponent<ZombieController>().enabled && z.GetComponent<NavMeshAgent>().enabled);
            Assert.Null(z.GetComponent<zombie_enabler>());

            // Animation zombies lie limp while dormant; without the ray, distance alone wakes them.
            GameObject a = (GameObject)Object.Instantiate(Level.zombie2Prefab, P + new Vector3(0, 0, -6), Quaternion.identity);
            GameObject b = (GameObject)Object.Instantiate(Level.zombie2Prefab, P + new Vector3(4, 0, -6), Quaternion.identity);
            // The ray check is switched off in the same frame as instantiation, before either
            // zombie updates.
            foreach (GameObject g in new[] { a, b }) g.AddComponent<zombie_enabler>().useRaycast = false;
            Play.Lines("");
            Assert.False(a.GetComponent<zombie_move>().enabled || a.GetComponent<zombie_controller>().enabled);
            // Non-kinematic bones mean the dormant body lies limp.
            Assert.False(Bones(a)[0].isKinematic);
            Play.Lines(Aim(Part(b, "Bip01 Head")) + " Fire");   // shot dead while dormant: it stays limp
            Assert.False(b.GetComponent<zombie_move>().enabled);
            Assert.Null(b.GetComponent<zombie_enabler>());
            Assert.False(Bones(b)[0].isKinematic);

            Play.Lines(Aim(a.transform.position));
            // Walking up closes the distance to zombie a until it is within 2, and distance alone
            // wakes it.
            Until(() => Vector3.Distance(P, a.transform.position) < 2, "w");
            Play.Lines("");
            Assert.True(a.GetComponent<zombie_move>().enabled && a.GetComponent<zombie_controller>().enabled);
            // Once awake, its bones are kinematic again, so the animation drives them.
            Assert.True(Bones(a)[0].isKinematic);
            Assert.Null(a.GetComponent<zombie_enabler>());
            Assert.Empty(Host.errors);
        }

        [Fact]
        public void InstantiatePointMakesOneZombieAndTheSpawnerSendsWavesBelowTheCount()
        {
            Play.Start();
            Random.InitState(6);
            // Zombies are counted by tag, which covers every zombie kind in the level.
            Func<GameObject[]> zombies = () => GameObject.FindGameObjectsWithTag("Zombie");
            int before = zombies().Length;
            RunTo(19.5f);   // within 6 of the point
            Play.Lines("", "");
            Assert.True(Level.zombiePoint == null);
            Assert.Equal(before + 1, zombies().Length);
            // Exactly one tagged zombie stands near the point's position.
            Assert.Single(zombies(), g => Vector3.Distance(g.transform.position, new Vector3(24, 0.9f, -3)) < 1);

            RunTo(26);
            Play.Lines("MouseX=-30", "Use", "");   // the lift switch on the left switches the spawner on
            zombie_spawner s = Level.spawner.GetComponent<zombie_spawner>();
            int count = zombies().Length;
            s.maxZombieCount = count + 1;   // one below the count: the wave still goes to every point
            Play.Lines("idle 52");
            // Those returned after the first count entries are taken as the new wave.
            GameObject[] wave = zombies().Skip(count).ToArray();
            Assert.Equal(2, wave.Length);
            foreach (GameObject g in wave)
            {
                // Both wave zombies appear at x = 45, to the nearest whole unit.
                Assert.Equal(45, g.transform.position.x, 0);
                Assert.True(g.GetComponent<Animator>().GetBool("Run"));
                Assert.True(g.GetComponent<NavMeshAgent>().enabled);
                Assert.Equal(4, g.GetComponent<NavMeshAgent>().speed);
            }
            Play.Lines("idle 52");
            Assert.Equal(count + 2, zombies().Length);   // full: no wave

            s.maxZombieCount = 20;
            s.distanceSensitive = true;
            // With the first spawn point moved beside the player and distanceSensitive on, the
            // next wave adds one zombie rather than two.
            Level.spawner.transform.GetChild(0).position = P + new Vector3(5, 0, 0);   // too near
            Play.Lines("idle 52");
            Assert.Equal(count + 3, zombies().Length);
            Assert.Empty(Host.errors);
        }
    }
}
