/*
 * Tests the doors, switches and lifts by typing input lines and scripted events frame by frame,
 * then checking animator triggers, the sounds played at a point, lock state and the player's
 * height. Each test starts a scene with Play.Start, or with Arrive for scenes reached from the
 * first level. It reads the results back through Level's named objects and Host's records. Sounds
 * empties Host.clipsAtPoint on each read, so an assertion sees only the clips played since the
 * previous read. A door's triggers are read from its parent's Animator, the frame that holds the
 * lab_door.
 */
namespace Game.Tests
{
    public class DoorTests
    {
        static string[] Triggers(GameObject g) { return g.GetComponent<Animator>().triggers.ToArray(); }
        /// <summary>
        /// The lab_door sits on a child of the animated frame, so its triggers are the parent's.
        /// </summary>
        static string[] Triggers(lab_door d) { return Triggers(d.transform.parent.gameObject); }

        /// <summary>The sounds played at a point since the last call.</summary>
        static string Sounds()
        {
            string s = string.Join(" ", Host.clipsAtPoint.Select(c => c.name));
            // Clearing here makes the next call report only clips played after this one.
            Host.clipsAtPoint.Clear();
            return s;
        }

        [Fact]
        public void DoorsOpenCloseAndStayLockedAsTheirSwitchesAndKeysSay()
        {
            Play.Start();
            lab_door sd = Level.switchDoor.GetComponent<lab_door>(), cd = Level.cardDoor.GetComponent<lab_door>();
            // Two idle frames let the scene start before the player turns and walks 44 steps up to
            // the switch door.
            Play.Lines("idle 2", "MouseX=-30");
            Play.Lines(Repeat("w", 44));
            Play.Lines("Use");
            Assert.Contains("Label \"Locked\"", Program.Gui());
            Assert.Equal("door_locked", Sounds());
            Assert.Empty(Triggers(sd));

            // The switch on the right unlocks it once and goes.
            Play.Lines("MouseX=30", "Use", "MouseX=-30", "Use");
            // Both clips come from the two uses: the switch's own sound, then the door's opening.
            Assert.Equal("switch door_open", Sounds());
            // A destroyed object equals null only through Unity's overloaded ==, so this is a
            // plain comparison rather than Assert.Null.
            Assert.True(Level.doorSwitch == null);
            Assert.True(sd.opened);
            Play.Lines("", "Use");
            Assert.Equal(new[] { "Open" }, Triggers(sd));
            // The trigger record keeps every trigger, so after the pause and another use it holds
            // Open then Close.
            Play.Lines("idle 25", "Use");
            Assert.Equal(new[] { "Open", "Close" }, Triggers(sd));
            Assert.Equal("door_close", Sounds());

            // The card door: locked without the card, opened with it, the card used up.
            Play.Lines(Repeat("w", 20));
            Play.Lines("Use");
            Assert.Contains("Label \"Card needed\"", Program.Gui());
            Play.Lines(Repeat("w", 20));
            Play.Lines("Use", "MouseX=60", "Use");
            // Nothing was read since the closing sound, so this holds three clips in order: the
            // refusal at the first stop, the card's pickup at the second, and the opening after
            // turning 60.
            Assert.Equal("door_locked pickup door_open", Sounds());
            Assert.Equal(new[] { "Open" }, Triggers(cd));
            // The card was used up on opening, so only the starting diary is held.
            Assert.Equal("Diary", Held);
            Assert.Empty(Host.errors);
        }

        [Fact]
        public void DoorRules()
        {
            Play.Start();
            lab_door d = Level.door.GetComponent<lab_door>();
            ZombieController near = ((GameObject)Object.Instantiate(Level.zombiePrefab, new Vector3(0, 0.9f, 21), Quaternion.identity)).GetComponent<ZombieController>();
            ZombieController far = ((GameObject)Object.Instantiate(Level.zombiePrefab, new Vector3(0, 0.9f, 23), Quaternion.identity)).GetComponent<ZombieController>();
            // The door sits on child 0 of the frame instance. Setting opened before the idle
            // frames acts as the Inspector value does.
            lab_door marked = ((GameObject)Object.Instantiate(Level.doorFrame, new Vector3(30, 0, 0), Quaternion.identity)).transform.GetChild(0).GetComponent<lab_door>();
            marked.opened = true;
            Play.Lines("idle 2");

            // Every move alarms the zombies within soundDistance (12) of the door.
            d.onTrigger();
            Assert.Equal(int.MaxValue, near.findDistance);
            Assert.Equal(15, far.findDistance);
            // Closing is refused within 1 unit of the player.
            Player.transform.position = new Vector3(0, 0.9f, 9.5f);
            Play.Lines("idle 30");
            d.onTrigger();
            Assert.True(d.opened);
            Player.transform.position = new Vector3(0, 0.9f, 8.5f);
            d.onTrigger();
            Assert.False(d.opened);

            // A ghost door's collider is off while it opens, back on after 0.5 s.
            BoxCollider ghost = new GameObject("ghost").AddComponent<BoxCollider>();
            d.ghostDoor = true;
            d.collider = ghost.gameObject;
            Play.Lines("idle 30");
            d.onTrigger();
            // Twenty frames fall short of the 0.5 s and the collider is still off. Six more pass
            // it and the collider is back on.
            Play.Lines("idle 20");
            Assert.False(ghost.enabled);
            Play.Lines("idle 6");
            Assert.True(ghost.enabled);

            // A keyed door follows the inventory every step; a kept key stays; a one-time key is
            // forgotten by CloseAndLock, which leaves it locked.
            d.key = Level.prefabs["BlueCard"].GetComponent<Item>();
            d.disposableKey = false;
            d.oneTimeKey = true;
            Play.Lines("idle 30");
            // No card is held yet, so the keyed door locks within the idle frames.
            Assert.True(d.locked);
            Item card = Make("BlueCard");
            Inv.addItem(card, -1, -1);
            // One frame is enough for the lock to follow the card's arrival.
            Play.Lines("");
            Assert.False(d.locked);
            d.onTrigger();
            Assert.False(d.opened);
            // The key is not disposable, so opening leaves the card in the inventory.
            Assert.Equal("Diary,BlueCard", Held);
            Play.Lines("idle 30");
            d.onTrigger();
            Play.Lines("idle 30");
            d.CloseAndLock();
            // Because the key is one-time, CloseAndLock clears it as well as closing and locking.
            Assert.True(d.opened == false && d.locked && d.key == null);
            Play.Lines("idle 2");
            // With the key forgotten, the held card no longer unlocks the door on later steps.
            Assert.True(d.locked);
            // Traced moves of this door: open at the first trigger, close once the player steps
            // back, open as the ghost door, close at the trigger with the card held, open again,
            // then close in CloseAndLock.
            Assert.Equal(new[] { "Open", "Close", "Open", "Close", "Open", "Close" }, Triggers(Level.doorFrame));

            // A door marked opened in the Inspector starts open, so its first use closes it.
            Sounds();
            marked.onTrigger();
            Assert.False(marked.opened);
            Assert.Equal("door_close", Sounds());
            Assert.Equal("Close", Triggers(marked).Last());
            Assert.Empty(Host.errors);
        }

        [Fact]
        public void SwitchesDoWhatTheySayOnce()
        {
            Play.Start("lab_02");
            lab_door cd = Level.compDoor.GetComponent<lab_door>();
            Play.Lines("idle 2", "MouseX=30", "Use", "", "Use");
            // Each of the two uses plays the computer's sound. Afterwards the card door is
            // unlocked and the highlight is gone.
            Assert.Equal("computer computer", Sounds());
            Assert.False(cd.locked);
            Assert.Null(Level.comp.GetComponent<Hightlighter>());
            Play.Lines("MouseX=-60", "Use", "", "Use");
            // The vent switch is destroyed by its first use, so the second use plays nothing.
            Assert.Equal("vent", Sounds());
            Assert.True(Level.vent == null);
            Assert.Equal(new[] { "Move" }, Triggers(Level.ventCover));
            Play.Lines("event=vent_cover.waterDown", "event=water.destroy");
            Assert.Equal(new[] { "Move" }, Triggers(Level.water));
            // The water's destroy event does not remove it in the same frame. It is gone after
            // five idle frames.
            Assert.True(Level.water != null);
            Play.Lines("idle 5");
            Assert.True(Level.water == null);

            Play.Start("lab_03");
            Play.Lines("idle 2", "MouseX=30", "Use");
            Assert.Equal(new[] { "Open" }, Triggers(Level.bigDoor));
            Assert.True(Level.bigDoor.GetComponent<AudioSource>().isPlaying);
            // This big door is worked by its switch, with no lab_door of its own.
            Assert.Null(Level.bigDoor.GetComponent<lab_door>());
            Assert.Null(Level.bigSwitch.GetComponent<Hightlighter>());
            lab_door hd = Level.hulkDoor.GetComponent<lab_door>();
            Assert.True(hd.locked);
            // Killing the hulk with 100 damage is what unlocks its door.
            Level.hulk.GetComponent<ZombieController>().applyDamage(100);
            Assert.False(hd.locked);

            Play.Start("lab_05");
            Play.Lines("idle 2", "MouseX=30", "Use", "", "Use");
            Assert.Equal(new[] { "Up" }, Triggers(Level.lift));
            Assert.True(Level.liftSwitch.GetComponent<AudioSource>().isPlaying);
            Assert.True(Level.liftSwitch.transform.GetChild(0).GetComponent<AudioSource>().isPlaying);
            Assert.True(Level.lift.GetComponent<AudioSource>().isPlaying);
            Assert.True(Level.liftSpawner.activeInHierarchy);
            // The switch loses its lab05_lift component after one use, so it cannot fire again.
            Assert.Null(Level.liftSwitch.GetComponent<lab05_lift>());

            Play.Start("island_02");
            Play.Lines("idle 2", "MouseX=30", "Use");
            Assert.True(Level.lift.GetComponent<Animator>().GetBool("Play"));
            Assert.True(Level.liftBlock.activeInHierarchy);
            // The island switch destroys itself once used.
            Assert.True(Level.liftSwitch == null);
            Assert.Empty(Host.errors);
        }

        /// <summary>The player walks in from the first level, as in a game (it updates before the scene's objects).</summary>
        static void Arrive(string scene)
        {
            Play.Start();
            UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
            // Two idle frames let the loaded scene's objects start.
            Play.Lines("idle 2");
        }

        [Fact]
        public void LiftsCarryThePlayerBetweenTheirEvents()
        {
            Arrive("island_02");
            FirstPersonController fpc = Player.GetComponent<FirstPersonController>();
            Play.Lines("event=bunker_lift.start", "idle 5");
            Assert.True(Level.liftBlock.activeInHierarchy);
            Assert.False(fpc.m_UseHeadBob);
            // Five frames after the start event the player rides at y 4.0. Head bob is off and the
            // block is active while the lift moves.
            Assert.Equal(4.0f, Player.transform.position.y, 3);
            Play.Lines("event=bunker_lift.start");
            Assert.Equal(4.12f, Level.liftPos.transform.position.y, 3);
            // The stop event and 30 frames end the ride. The block goes off, head bob returns and
            // the player is back at y 0.9.
            Play.Lines("event=bunker_lift.stop", "idle 30");
            Assert.False(Level.liftBlock.activeInHierarchy);
            Assert.True(fpc.m_UseHeadBob);
            Assert.Equal(0.9f, Player.transform.position.y, 3);

            Arrive("lab_05");
            lab05_lift_scenario s = Level.lift.GetComponent<lab05_lift_scenario>();
            Play.Lines("event=lift_cabin.start:n", "idle 5");
            Assert.True(Level.liftBlock.activeInHierarchy);
            Assert.False(Player.GetComponent<FirstPersonController>().m_UseHeadBob);
            Assert.Equal(3.88f, Level.liftPos.transform.position.y, 3);
            // The start event with the argument n moves only the lift's position to 3.88. The
            // player stays at 0.9 until the event with y.
            Assert.Equal(0.9f, Player.transform.position.y, 3);
            Play.Lines("event=lift_cabin.start:y", "idle 5");
            Assert.Equal(4.0f, Player.transform.position.y, 3);
            Play.Lines("event=lift_cabin.closeDoor", "event=lift_cabin.openDoor");
            Assert.Equal(new[] { "Close", "Open" }, Triggers(Level.liftDoor));
            AudioSource src = Level.lift.GetComponent<AudioSource>();
            AudioClip loop = Level.Clip("lift_loop"), ding = Level.Clip("ding");
            // These calls go straight to the scenario's methods. playClipLoop sets the clip
            // looping, and playClip plays one clip with looping cleared.
            Host.SendEvent(s, "playClipLoop", loop);
            Assert.True(src.clip == loop && src.loop && src.isPlaying);
            Host.SendEvent(s, "playClip", ding);
            Assert.True(src.clip == ding && !src.loop && src.isPlaying);
            Level.liftSpawner.SetActive(true);
            Play.Lines("event=lift_cabin.disableSpawner", "event=lift_cabin.stop", "idle 30");
            // The spawner was turned on by hand so that the disableSpawner event has something to
            // turn off.
            Assert.False(Level.liftSpawner.activeInHierarchy || Level.liftBlock.activeInHierarchy);
            Assert.Equal(0.9f, Player.transform.position.y, 3);
            Assert.Empty(Host.errors);
        }
    }
}
