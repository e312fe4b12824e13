/*
 * Checks the story scripts by kind: scene-start scripts, story events such as the first zombie's
 * death and the SOS panel, hint triggers and first pickups, the wrench that unlocks its door while
 * equipped, and one-shot triggers that act once and only for the player. Each test walks or turns
 * the player with input tokens, then checks diary entries (first and visible flags), shown
 * messages, hints and whether a trigger object destroyed itself. Movement is counted in frames of
 * "w", so the distances in the comments depend on the walking speed used in the start tests.
 */
using System;
using static Game.Tests.DiaryTests;

namespace Game.Tests
{
    /// <summary>The story and hint scripts, by kind: scene starts, story events, hints, the wrench's
    /// door and the one-shot triggers of the corridor behind the start.</summary>
    public class StoryTests
    {
        /// <summary>
        /// Expected messages are built with the platform line break, so the checks assume the game
        /// joins message lines the same way.
        /// </summary>
        static readonly string NL = Environment.NewLine;

        /// <summary>
        /// Repeats a "w" line frames times, so walked distance scales with the frame count.
        /// </summary>
        static void Walk(int frames) { Play.Lines(Play.Repeat("w", frames)); }

        [Fact]
        public void SceneStartScriptsMoveTheDiaryToTheNextTaskAndRemoveThemselves()
        {
            // Each row is the scene, the task it completes, the event it reveals (0 for none) and
            // the next task; for lab_02 task 3 loses first, task 4 alone is visible, event 2 is
            // shown, and the message is "New task: Task 4", a blank line, "New note added", "Event
            // 2".
            var steps = new (string scene, int done, int evt, int next)[] {
                ("lab_02", 3, 2, 4), ("lab_03", 4, 3, 5), ("lab_04", 5, 0, 6),
                ("lab_04_02", 6, 4, 7), ("lab_05", 8, 0, 9), ("island_02", 9, 0, 10) };
            foreach (var s in steps)
            {
                Play.Start(s.scene);
                Play.Lines("idle 1");
                PlayerDiary d = Play.Diary;
                Assert.False(Entry(d.tasks, s.done).first);
                Assert.Equal(new[] { s.next }, d.tasks.Where(e => e.visible).Select(e => e.code));
                // SingleOrDefault gives 0 when no event is visible, matching rows with evt 0, and
                // throws if more than one is.
                Assert.Equal(s.evt, d.events.Where(e => e.visible).Select(e => e.code).SingleOrDefault());
                Assert.True(Shown("New task: Task " + s.next + (s.evt > 0 ? NL + NL + "New note added" + NL + "Event " + s.evt : "")));
                Assert.Null(GameObject.Find("start_task"));
                Assert.Empty(Host.errors);
            }
        }

        [Fact]
        public void GoToLabTheFirstZombiesDeathAndTheSosPanelMoveTheDiaryOn()
        {
            Play.Start();
            PlayerDiary d = Play.Diary;
            // At 3 degrees per unit, MouseX=60 turns the player 180 degrees to face the corridor
            // behind the start.
            Play.Lines("intro", "MouseX=60");
            Walk(60);                                           // into go_to_lab behind the start
            Assert.False(Entry(d.tasks, 1).first);
            Assert.True(Entry(d.events, 1).visible && Entry(d.tasks, 2).visible);
            Assert.True(Shown("New task: Task 2" + NL + NL + "New note added" + NL + "Event 1"));
            Assert.True(Level.goToLab == null);

            Level.zombie.GetComponent<ZombieController>().applyDamage(200);   // a weapon's killing hit
            Play.Lines("idle 1");
            Assert.True(Level.blocker == null);
            Assert.False(Entry(d.tasks, 2).first);
            Assert.True(Entry(d.tasks, 3).visible);

            Play.Start("lab_04_02");
            d = Play.Diary;
            Material glow = Level.sos.GetComponent<MeshRenderer>().materials[0];
            Play.Lines("Use", "idle 1");                        // the SOS panel straight ahead
            Assert.True(Level.sosDoor.GetComponent<lab_04_02_lab_05>().unlockByKey);
            // Setting alpha to 0 on the read colour compares only RGB: the panel's emission is
            // switched to black.
            Assert.Equal(Color.yellow * 0, glow.colors["_EmissionColor"] with { a = 0 });
            Assert.Contains(Host.clipsAtPoint, c => c.name == "sos");
            Assert.False(Entry(d.tasks, 7).first);
            Assert.True(Entry(d.events, 5).visible && Entry(d.tasks, 8).visible);
            Assert.True(Level.sos == null);
            Assert.Empty(Host.errors);
        }

        [Fact]
        public void HintTriggersAndFirstPickupsShowTheirHint()
        {
            Play.Start();
            Walk(70);                                           // forward into run_hint
            Assert.Equal(Strings.runHelp, Pc.hint);
            Assert.True(Shown(Strings.runHelp));
            Assert.True(Level.hint == null);
            Play.Lines("MouseX=60");
            // Turned 180 degrees again, 115 frames carry the player back past the start.
            Walk(115);                                          // back past the start into jump_hint
            Assert.Equal(Strings.jumpHelp, Pc.hint);
            Assert.True(Level.jumpHint == null);
            Walk(65);
            Play.Lines("Use");                                  // the wrench
            Assert.Equal(Strings.pressTab, Pc.hint);
            Walk(20);
            // Cleared first, so the next hint can only come from the shotgun pickup.
            Pc.hint = "";
            Play.Lines("Use");                                  // the shotgun
            Assert.Equal("Diary,Wrench,Shotgun", Held);
            Assert.Equal(Strings.shotgunHint, Pc.hint);
            Assert.Empty(Host.errors);
        }

        [Fact]
        public void TheWrenchKeysItsDoorWhileEquippedAndHintsOnlyOnItsFirstTake()
        {
            Play.Start();
            lab_door door = Level.wrenchDoor.GetComponent<lab_door>();
            Play.Lines("MouseX=60");
            Walk(115);
            Play.Lines("Use", "Tab", "idle 1");
            Assert.Equal(Strings.pressTab, Pc.hint);
            // Cleared so the empty hint after the second take shows that no hint was set again.
            Pc.hint = "";
            string wrench = OnItem("Wrench"), slot = At(Host.gui.First(g => g.texture == Inv.cell_weapon).rect);
            Play.Lines(wrench + " lmb", slot + " lmb", slot);   // drag into the weapon slot
            Assert.Equal(Level.wrenchItem.GetComponent<Item>(), Inv.weapon.item);
            // While the wrench sits in the weapon slot the door is unlocked; taking it out locks
            // it again.
            Assert.False(door.locked);
            Play.Lines(slot + " lmb", wrench + " lmb", wrench); // and back to the backpack
            Assert.Null(Inv.weapon);
            Assert.True(door.locked);
            Assert.Equal("", Pc.hint);                          // taken again: no hint
            Assert.Empty(Host.errors);
        }

        [Fact]
        public void OneShotTriggersActOnceAndOnlyForThePlayer()
        {
            Play.Start();
            GameObject[] triggers = { Level.jumpHint, Level.goToLab, Level.ambTrigger, Level.highlightTrigger, Level.helpTrigger, Level.closeTrigger };
            AudioSource amb = Level.amb.GetComponent<AudioSource>();
            Material glow = Level.lamp.GetComponent<MeshRenderer>().materials[0];
            lab_door door = Level.closeDoor.GetComponent<lab_door>();

            // A zombie's body walking through them sets none off.
            Vector3 home = Level.zombie.transform.position;
            // The zombie stands one frame on each trigger before returning home, which would set
            // off any trigger that reacts to bodies other than the player's.
            foreach (GameObject t in triggers)
            {
                Level.zombie.transform.position = t.transform.position;
                Play.Lines("idle 1");
            }
            Level.zombie.transform.position = home;
            Play.Lines("idle 1");
            // Unity's == is true for destroyed objects, so false here means every trigger still
            // exists.
            Assert.All(triggers, t => Assert.False(t == null));
            Assert.False(amb.isPlaying);

            Play.Lines("MouseX=60");
            Walk(90);
            Assert.True(amb.isPlaying);
            Assert.True(Level.ambTrigger == null);
            Walk(20);
            Assert.Null(Level.lamp.GetComponent<Hightlighter>());
            Assert.Equal(Color.yellow * 0, glow.colors["_EmissionColor"] with { a = 0 });
            Walk(60);                                           // into inventory_help: time stops
            Assert.True(Level.player.GetComponent<InventoryHelp>().enabled);
            Assert.True(Level.helpTrigger == null);
            // Last picks the final close label drawn this frame.
            Click(Host.gui.Last(g => g.text == Strings.closeHelp));
            Walk(17);
            Play.Lines("Use");                                  // opens the door ahead
            Assert.True(door.opened);
            Walk(40);                                           // through it into lab_door_close
            Assert.False(door.opened);
            Assert.True(door.locked);
            Assert.True(Level.closeTrigger == null);
            Play.Lines("MouseX=60");
            Walk(5);
            // Turned back and pressing Use on the now locked door only shows "Locked"; playCount 1
            // shows the ambience started once in all.
            Play.Lines("Use", "idle 10");                       // stays shut
            Assert.True(Shown("Locked"));
            Assert.False(door.opened);
            Assert.Equal(1, amb.playCount);

            Play.Start("lab_05");
            Assert.False(Level.block.activeInHierarchy);
            Walk(30);
            Assert.True(Level.block.activeInHierarchy);
            Assert.True(Level.blockTrigger == null);
            Assert.Empty(Host.errors);
        }
    }
}
