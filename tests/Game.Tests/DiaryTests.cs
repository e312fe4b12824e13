using System;

namespace Game.Tests
{
    /// <summary>The diary's entries and notices, and reading it (notes are read in InventoryTests).</summary>
    public class DiaryTests
    {
        static readonly string NL = Environment.NewLine;

        internal static PlayerDiary.DiaryCalendar Entry(PlayerDiary.DiaryCalendar[] list, int code) { return list.First(e => e.code == code); }

        /// <summary>"mouse=x,y" inside the first cell of the last drawn image of an item (its middle may be a cell border).</summary>
        internal static string OnItem(string prefab)
        {
            Rect r = Host.gui.Last(g => g.texture == Level.prefabs[prefab].GetComponent<Item>().image).rect;
            return "mouse=" + (r.x + 15) + "," + (Screen.height - r.y - 15);
        }

        internal static void Click(GuiRecord control) { Play.Lines(At(control.rect) + " lmb", At(control.rect)); }

        static void ClickButton(string text) { Click(Host.gui.Last(g => g.kind == "Button" && g.text == text)); }

        /// <summary>The last 24 by 24 close button the diary drew.</summary>
        internal static void ClickClose() { Click(Host.gui.Last(g => g.kind == "Button" && g.text == "" && g.rect.width == 24)); }

        [Fact]
        public void EnablingAnEntryShowsItsNoticeForItsCountdownWithOneSound()
        {
            Play.Start();
            PlayerDiary d = Level.player.GetComponent<PlayerDiary>();
            AudioSource sound = d.transform.Find("DiaryAudioPlayer").GetComponent<AudioSource>();
            Play.Lines("intro", "idle 1");                      // the intro's end enables task 1
            Assert.True(Entry(d.tasks, 1).visible);
            Assert.True(Shown("New task: Task 1"));
            Assert.Equal(1, sound.playCount);

            // An event within the countdown joins the notice; its sound is skipped while the first plays.
            d.EnableEvent(2);
            Play.Lines("idle 380");
            Assert.True(Entry(d.events, 2).visible);
            Assert.True(Shown("New task: Task 1" + NL + NL + "New note added" + NL + "Event 2"));
            Assert.Equal(1, sound.playCount);
            Play.Lines("idle 30");                              // 400 fixed steps have passed
            Assert.DoesNotContain(Host.gui, g => g.text != null && g.text.Contains("Task 1"));

            // An unknown code changes nothing.
            d.EnableTask(99);
            d.EnableEvent(99);
            Play.Lines("idle 1");
            Assert.True(d.time <= 0);
            Assert.Equal(1, sound.playCount);
            Assert.Equal(2, d.events.Count(e => e.visible) + d.tasks.Count(e => e.visible));

            // The notice takes the title in the language set.
            Play.Lines("Language=1");                          // the menu's setting, typed
            Entry(d.events, 3).title = "Событие 3";
            d.EnableEvent(3);
            Play.Lines("idle 1");
            Assert.True(Shown(Strings.diaryEvent + NL + "Событие 3"));
            Assert.Equal(2, sound.playCount);

            // DisableTask clears a task's star but keeps it; DisableEvent hides events.
            d.DisableTask(1);
            Assert.False(Entry(d.tasks, 1).first);
            Assert.True(Entry(d.tasks, 1).visible);
            d.DisableEvent(2);
            Assert.False(Entry(d.events, 2).visible);
            Assert.Empty(Host.errors);
        }

        [Fact]
        public void TheDiaryItemOpensTheDiaryWhoseTabsAndEntriesShowTheirText()
        {
            Play.Start();
            PlayerDiary d = Level.player.GetComponent<PlayerDiary>();
            d.skin.label.wordWrap = true;                       // as Unity's own skin has it
            d.EnableEvent(1);
            Play.Lines("intro");
            Assert.Equal("Diary", Held);   // the player's starting item
            Play.Lines("Tab", "idle 1");
            Play.Lines(OnItem("Diary") + " rmb", "idle 1");
            Assert.True(d.opened);
            Assert.Contains(Level.prefabs["Diary"].GetComponent<diary>().diaryOpen, Host.clipsAtPoint);
            Assert.True(Shown("Tasks"));
            Assert.False(Shown("Inventory"));

            ClickButton("*Event 1");
            Assert.True(Shown("Text of event 1."));
            Play.Lines("idle 1");
            Assert.True(Shown("Event 1"));                      // opening an event clears its star

            ClickButton("Tasks");
            Assert.False(Shown("Text of event 1."));
            ClickButton("*Task 1");
            Play.Lines("idle 1");
            Assert.True(Shown("Text of task 1."));
            Assert.True(Shown("*Task 1"));                      // a task keeps its star
            ClickButton("Events");
            Assert.True(Shown("Text of event 1."));             // each tab keeps its text

            // A long text's label is tall enough for it at the width it is drawn.
            string text = string.Concat(Enumerable.Repeat("A long line of the diary. ", 60));
            Entry(d.events, 1).text_en = text;
            ClickButton("Event 1");
            Rect label = Host.gui.Last(g => g.text == text).rect;
            Assert.True(label.height >= d.skin.label.CalcHeight(new GUIContent(text), label.width));

            // More tasks than events: the list scrolls down to the last one.
            d.tasks = Enumerable.Range(1, 30).Select(i => new PlayerDiary.DiaryCalendar { code = i, title_en = "Task " + i }).ToArray();
            ClickButton("Tasks");
            float y = Host.gui.Last(g => g.text == "*Task 30").rect.y;
            Play.Lines(At("*Task 1") + " Scroll=-1", "");
            Assert.True(Host.gui.Last(g => g.text == "*Task 30").rect.y < y);

            ClickClose();
            Assert.False(d.opened);
            Assert.Contains(d.diaryClose, Host.clipsAtPoint);
            Play.Lines("idle 1");
            Assert.True(Shown("Inventory"));
            Assert.Empty(Host.errors);
        }
    }
}
