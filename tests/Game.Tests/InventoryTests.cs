/*
 * Drives the inventory panel with typed keys and mouse lines, then checks the backpack grid,
 * equipment and quick slots and the player's stats. Places are found from what was drawn last.
 * Pack picks a backpack square by its index among the square-sized textures, Slot picks the n-th
 * distinct rect drawn with a slot texture, and Anchor gives the cell an item is anchored at. Drag
 * sends a press, a move and an empty frame. The refusal cases rely on that last frame, because
 * items dropped nowhere go to the first free square. Most tests begin with StartEmpty and
 * TakeChest, so the row-0 layout named there is known.
 */
using UnityEngine.SceneManagement;
using static Game.Tests.DiaryTests;

namespace Game.Tests
{
    /// <summary>The inventory panel, driven by typed keys and mouse lines through the example's level.</summary>
    public class InventoryTests
    {
        /// <summary>Backpack square (x, y): the squares are the drawn textures (inv_w + 2) / w_count wide, row by row.</summary>
        internal static string Pack(int x, int y)
        {
            float size = (Inv.inv_w + 2) / Inv.w_count;
            // Squares are counted row by row, so (x, y) is the texture at index y × w_count + x.
            // This depends on the backpack being the only thing drawn at that width.
            return At(Host.gui.Where(g => g.kind == "Texture" && g.rect.width == size).ElementAt(y * Inv.w_count + x).rect);
        }

        /// <summary>The n-th distinct place outside the backpack drawn with this texture (slots, quick slots).</summary>
        internal static string Slot(Texture t, int n = 0)
        {
            float size = (Inv.inv_w + 2) / Inv.w_count;
            // Distinct merges repeated draws of one place, so n counts places rather than draws.
            // Leaving out the backpack width keeps grid squares that share the texture out of the
            // count.
            return At(Host.gui.Where(g => g.texture == t && g.rect.width != size).Select(g => g.rect).Distinct().ElementAt(n));
        }

        /// <summary>Press over one place, release over another (two frames, as a player drags), then a frame for Update's fallback.</summary>
        internal static void Drag(string from, string to) { Play.Lines(from + " lmb", to, ""); }

        /// <summary>Turns to the chest, opens it, takes all and closes it: Canteen, Candy, Pills, Note, BlueCard, Ammo_556 in row 0.</summary>
        static void TakeChest()
        {
            Play.Lines("MouseX=30", "Use", "");
            Play.Click("Take all");
            // The second use closes the chest, and its frame lets the taken items settle.
            Play.Lines("Use", "");
        }

        /// <summary>
        /// A multi-square item's other cells point at its anchor through friendly, so this works
        /// from any of its squares.
        /// </summary>
        static Inventory.Cell Anchor(Item item) { return Inv.findCell(item).friendly; }

        [Fact]
        public void TabOpensAndClosesThePanelAndStopsMouseLook()
        {
            Play.Start();
            Play.Lines("Tab", "MouseX=10");
            Assert.True(Inv.opened);
            Assert.True(Cursor.visible);
            Assert.Equal(CursorLockMode.None, Cursor.lockState);
            // While the panel is open, mouse motion leaves the view at 0 degrees. After closing,
            // the same MouseX=10 turns it to 30.
            Assert.Equal(0, System.Math.Round(Level.player.transform.eulerAngles.y));
            Assert.Contains(Host.gui, g => g.text == Strings.inventory);
            Play.Lines("Tab", "MouseX=10");
            Assert.False(Inv.opened);
            Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
            Assert.Equal(30, System.Math.Round(Level.player.transform.eulerAngles.y));
            Assert.Empty(Host.errors);
        }

        [Fact]
        public void TabIsRefusedWhilePausedOrTheWeaponAnimatesAndClosesDiaryAndNoteFirst()
        {
            Play.Start();
            // Escape pauses the game and Tab is then ignored. The next Escape resumes play.
            Play.Lines("Escape", "Tab");
            Assert.False(Inv.opened);
            Play.Lines("Escape", "");
            Item pistol = Give("Pistol");
            pistol.activate(true);
            Play.Lines("Tab");
            Assert.False(Inv.opened);   // the pistol's Ready animation is playing
            // Thirty frames let the Ready animation end, after which Tab opens the panel.
            Play.Lines("idle 30", "Tab", "");
            Assert.True(Inv.opened);

            Diary.opened = true;
            // With the diary open, Tab closes only the diary and the panel stays open. The same
            // goes for a shown note. A third Tab closes the panel.
            Play.Lines("Tab", "");
            Assert.False(Diary.opened);
            Assert.True(Inv.opened);
            Diary.showNote("text");
            Play.Lines("Tab", "");
            Assert.Equal("", Diary.note);
            Assert.True(Inv.opened);
            Play.Lines("Tab", "");
            Assert.False(Inv.opened);
        }

        [Fact]
        public void StartingItemsArePlacedAndWhatDoesNotFitIsDestroyed()
        {
            Level.Setup();
            Host.echoLog = false;
            Inventory prefab = Level.playerPrefab.GetComponent<Inventory>();
            prefab.w_count = 4;
            prefab.h_count = 3;
            // The 4 by 3 grid is set on the prefab before the scene loads, so the spawned player
            // places these three items at start.
            prefab.items = new[] { Level.prefabs["AK47"], Level.prefabs["MP5"], Level.prefabs["Pills"] };
            SceneManager.LoadScene("lab_01");
            Host.Frames(2);
            // The MP5 finds no room after the AK47 and is destroyed, as the empty search for mp5
            // shows. The pills are anchored at (0, 2), the row below the AK47.
            Assert.Equal(new[] { "AK47", "Pills" }, Inv.getItems().Select(i => i.item_name_en));
            // Items kept in the backpack are inactive in the scene.
            Assert.False(Inv.getItems()[0].gameObject.activeInHierarchy);
            Assert.Equal(new[] { 0, 2 }, new[] { Anchor(Inv.getItems()[1]).x, Anchor(Inv.getItems()[1]).y });
            Assert.Empty(Object.FindObjectsOfType<mp5>());
            // After placement the starting list is cleared.
            Assert.Null(Inv.items);
        }

        [Fact]
        public void DraggingMovesAnItemAndARefusedReleaseGoesToTheFirstFreeSquare()
        {
            Play.StartEmpty();
            TakeChest();
            Item[] got = Inv.getItems().ToArray();
            Item canteen = got[0], candy = got[1], pills = got[2];
            Assert.Equal(new[] { 1, 2 }, new[] { canteen.w, canteen.h });
            Play.Lines("Tab", "");
            // The canteen is 1 by 2. Picked by its lower square, it is placed with its top at (6,
            // 5), and the lower cell at (6, 6) points back to that anchor. Only the anchor is
            // drawn.
            Drag(Pack(0, 1), Pack(6, 5));   // picked by its lower square, placed by the square under the cursor
            Assert.Same(Inv.data[6, 5], Inv.data[6, 6].friendly);
            Assert.Same(canteen, Inv.data[6, 6].item);
            Assert.Null(Inv.data[0, 0]);
            Assert.True(Inv.data[6, 5].draw);
            Assert.False(Inv.data[6, 6].draw);

            // The square at (6, 6) belongs to the canteen, so the candy is refused. It goes to (0,
            // 0), which the canteen freed.
            Drag(Pack(1, 0), Pack(6, 6));   // taken square: first free square instead
            Assert.Same(candy, Inv.data[0, 0].item);
            Drag(Pack(0, 0), Pack(7, 7));
            Assert.Same(candy, Inv.data[7, 7].item);
            Drag(Pack(2, 0), "mouse=100,100");   // released outside the panel: Update's fallback
            Assert.Same(pills, Inv.data[0, 0].item);
            Play.Lines(Pack(0, 4) + " Scroll=-0.2", "");   // the wheel brings the last rows into view
            Drag(Pack(7, 7), Pack(7, 9));
            Assert.Same(candy, Inv.data[7, 9].item);
            // Rows run to index 9, so a 2-tall item at row 9 does not fit. It moves to the first
            // free place that fits, (1, 0) to (1, 1), since (0, 0) now holds the pills.
            Drag(Pack(6, 5), Pack(3, 9));   // the canteen's footprint would leave the grid
            Assert.Same(canteen, Inv.data[1, 0].item);
            Assert.Same(canteen, Inv.data[1, 1].item);
            // The six chest items are all still held after the moves.
            Assert.Equal(6, Inv.getItemCount());
            Assert.Empty(Host.errors);
        }

        [Fact]
        public void EquipmentSlotsEquipUnequipRefuseAndSwap()
        {
            Play.StartEmpty();
            Item armor = Give("Armor_1"), helmet = Give("Helmet_1"), pistol = Give("Pistol"), pistol2 = Give("Pistol");
            Item knife = Give("Knife"), grenade = Give("Grenade");
            Play.Lines("Tab", "");
            Drag(Pack(0, 0), Slot(Inv.cell_armor));
            Drag(Pack(2, 0), Slot(Inv.cell_helmet));
            Assert.Same(armor, Pc.armorItem);
            Assert.Same(helmet, Pc.helmetItem);
            Drag(Pack(4, 0), Slot(Inv.cell_weapon, 0));
            Assert.Same(pistol, Inv.weapon.item);
            // Equipping the pistol ties it to weapon 0 and makes that the current weapon.
            Assert.Same(pistol, Wc.weapons[0].itemAsoc);
            Assert.Equal("pistol", Wc.currentWeapon.name);

            Drag(Pack(0, 2), Slot(Inv.cell_armor));   // the knife is no armour: back to the backpack
            Assert.Same(armor, Inv.armor.item);
            Assert.NotNull(Inv.findCell(knife));
            Play.Lines(Pack(6, 0) + " lmb", Slot(Inv.cell_weapon, 1));   // a second pistol is refused beside the first
            Assert.Null(Inv.weapon2);
            Drag(Pack(1, 2), Slot(Inv.cell_weapon, 1));   // at once a press on the grenade: the pistol is back, the grenade taken
            Assert.NotNull(Inv.findCell(pistol2));
            Assert.Same(grenade, Inv.weapon2.item);
            // The grenade equips weapon 7.
            Assert.True(Wc.weapons[7].enabled);

            Play.Lines("idle 30");
            Drag(Pack(Anchor(knife).x, Anchor(knife).y), Slot(Inv.cell_weapon, 0));   // swap: the pistol goes back
            Assert.Same(knife, Inv.weapon.item);
            Assert.NotNull(Inv.findCell(pistol));
            Assert.False(Wc.weapons[0].enabled);
            // The swap turns weapon 0 off and the knife's weapon 3 on.
            Assert.True(Wc.weapons[3].enabled);

            Drag(Slot(Inv.cell_armor), Pack(6, 6));   // taken off
            Assert.Null(Pc.armorItem);
            Assert.Null(Inv.armor);
            // Released over (6, 6), the armour takes a footprint that reaches (7, 7).
            Assert.Same(armor, Inv.data[7, 7].item);

            // Taken off into a full backpack and released outside the panel: it lands at the player's feet.
            Drag(Pack(7, 7), Slot(Inv.cell_armor));
            // Each empty cell gets a candy, so the backpack has no free square when the armour is
            // taken off.
            for (int n = Inv.data.Cast<Inventory.Cell>().Count(c => c == null); n > 0; n--) Give("Candy");
            Drag(Slot(Inv.cell_armor), "mouse=100,100");
            Assert.Null(Inv.armor);
            Assert.True(armor.gameObject.activeInHierarchy);
            // With no room and no place under the cursor, the armour is dropped active at the
            // player's position.
            Assert.Equal(Player.transform.position, armor.transform.position);
            Assert.Empty(Host.errors);
        }
        [Fact]
        public void RightClickUsesAnItemAndMiddleClickOrTheDropBarDropsIt()
        {
            Play.StartEmpty();
            TakeChest();   // Canteen (0,0)-(0,1), Candy, Pills, Note, BlueCard, Ammo_556 in row 0
            Item[] got = Inv.getItems().ToArray();
            Item medkit = Give("Medkit"), book = Give("Diary");
            Pc.hp = 10;
            Pc.energy = 5;
            Pc.fulness = 20;
            Play.Lines("Tab", "");
            Play.Lines(Pack(0, 1) + " rmb", "");   // the canteen, by its lower square
            // From hp 10, the canteen adds 10 and fills energy. The candy brings hp to 30 and
            // fulness to 50, and the pills to 55. The medkit then ends at 100.
            Assert.Equal(20, Pc.hp, 0);
            Assert.Equal(Pc.maxEnergy, Pc.energy);
            Play.Lines(Pack(1, 0) + " rmb", "");
            Assert.Equal(30, Pc.hp, 0);
            Assert.Equal(50, Pc.fulness, 0);
            Play.Lines(Pack(2, 0) + " rmb", "");
            Assert.Equal(55, Pc.hp, 0);
            Play.Lines(Pack(6, 0) + " rmb", "");
            Assert.Equal(100, Pc.hp, 0);
            // Used items are destroyed and compare null through Unity's ==. The canteen's lower
            // cell is freed with it.
            Assert.True(got[0] == null && got[1] == null && got[2] == null && medkit == null);
            Assert.Null(Inv.data[0, 1]);

            ((note)got[3]).note_text = "Лаборатория закрыта.";
            PlayerPrefs.SetInt("Language", 1);
            // With Language 1 the note shows its note_text. With 0 it shows note_text_en.
            Play.Lines(Pack(3, 0) + " rmb", "");
            Assert.Equal("Лаборатория закрыта.", Diary.note);
            // The panel's drop bar is not drawn while the note is shown.
            Assert.DoesNotContain(Host.gui, g => g.text == Strings.drop);   // the note hides the panel
            Assert.True(Drawn(Diary.paper) && Shown("Лаборатория закрыта."));
            // Tab here closes the note and the panel reappears, so the next right click reaches
            // the backpack again.
            Play.Lines("Tab", "");
            PlayerPrefs.SetInt("Language", 0);
            Play.Lines(Pack(3, 0) + " rmb", "");
            Assert.Equal(((note)got[3]).note_text_en, Diary.note);
            ClickClose();   // the note's close button
            Assert.Equal("", Diary.note);
            Play.Lines("");
            Play.Lines(Pack(1, 1) + " rmb", "");
            // Using the diary book opens the diary and keeps the book.
            Assert.True(Diary.opened);
            Assert.NotNull(Inv.findCell(book));
            Play.Lines("Tab", "");

            Play.Lines(Pack(4, 0) + " mmb", "");   // the blue card into the world at the player
            Assert.True(got[4].gameObject.activeInHierarchy);
            Assert.Equal(Level.player.transform.position, got[4].transform.position);
            Assert.Null(Inv.findCell(got[4]));
            // Releasing over the drop bar drops the item as a middle click does.
            Drag(Pack(5, 0), Play.At(Strings.drop));
            Assert.True(got[5].gameObject.activeInHierarchy);
            Assert.Null(Inv.findCell(got[5]));
            got[3].canDrop = false;   // a note that cannot be dropped stays
            Play.Lines(Pack(3, 0) + " mmb", "");
            Drag(Pack(3, 0), Play.At(Strings.drop));
            // Neither the middle click nor the drop bar drops it. The refused drag returns it to
            // the first free square, (0, 0), left by the canteen.
            Assert.False(got[3].gameObject.activeInHierarchy);
            Assert.Same(got[3], Inv.data[0, 0].item);
            Assert.Empty(Host.errors);
        }

        [Fact]
        public void QuickSlotsTakeUsableItemsAndKeysUseAndRefillThem()
        {
            Play.StartEmpty();
            TakeChest();
            Item[] got = Inv.getItems().ToArray();
            Item candy = got[1], pills = got[2];
            Item medkit = Give("Medkit"), medkit2 = Give("Medkit");   // (6,0) and (7,0)
            Play.Lines("Tab", "");
            Drag(Pack(6, 0), Slot(Inv.cell, 0));
            // Moving into a quick slot takes the item out of the backpack.
            Assert.Same(medkit, Inv.quick1.item);
            Assert.Null(Inv.findCell(medkit));
            Drag(Pack(1, 0), Slot(Inv.cell, 0));   // a swap: the medkit goes back to the first free square
            Assert.Same(candy, Inv.quick1.item);
            // The candy leaves (1, 0) free, and the swapped medkit lands there as the first free
            // square.
            Assert.Same(medkit, Inv.data[1, 0].item);
            Drag(Pack(1, 0), Slot(Inv.cell, 1));
            Drag(Pack(3, 0), Slot(Inv.cell, 2));   // the note is not usable
            // The note has no use, so the slot stays empty and the note stays in the backpack.
            Assert.Null(Inv.quick3);
            Assert.NotNull(Inv.findCell(got[3]));
            Play.Lines("Tab", "");
            Assert.Contains(Host.gui, g => g.texture == candy.image && g.rect.width == 48);
            Assert.Contains(Host.gui, g => g.texture == medkit.image && g.rect.width == 48);
            // The closed panel leaves the 48-wide quick bar: candy, medkit, and the empty third
            // slot's texture.
            Assert.Contains(Host.gui, g => g.texture == Inv.three_t && g.rect.width == 48);

            Pc.hp = 10;
            Play.Lines("Alpha2", "");
            Assert.Equal(60, Pc.hp, 0);
            // A used quick-slot medkit is replaced by another medkit from the backpack, which then
            // leaves the grid.
            Assert.Same(medkit2, Inv.quick2.item);   // refilled from the backpack
            Assert.Null(Inv.findCell(medkit2));
            Assert.True(medkit == null);
            Play.Lines("Alpha2", "");
            Assert.Equal(100, Pc.hp, 0);
            // The second medkit brings hp to 100. No medkit is left, so the slot empties.
            Assert.Null(Inv.quick2);   // nothing left to refill from
            Play.Lines("Alpha1", "Alpha3", "");
            Assert.Null(Inv.quick1);
            Assert.True(candy == null);
            // Alpha1 uses the candy. Alpha3 hits an empty slot, so the pills are untouched.
            Assert.NotNull(pills);
            Assert.Empty(Host.errors);
        }

        [Fact]
        public void TooltipsShowNameDescriptionAndStats()
        {
            Play.StartEmpty();
            Play.Lines("");
            Item pistol = Give("Pistol"), armor = Give("Armor_1");
            Give("Ammo_556");
            string nl = System.Environment.NewLine;
            Play.Lines("Tab", "");
            Play.Lines(Pack(0, 0));
            // Hovering without a click shows the tooltip box: the name, a blank line, the
            // description, a blank line, then one stat per line, each ending in a newline.
            Assert.Contains(Host.gui, g => g.kind == "Box" && g.text == "Pistol" + nl + nl + "A Pistol." + nl + nl + "Damage: 20" + nl + "Reliability: 10" + nl);
            Assert.Contains(Host.gui, g => g.text == Strings.deprecation);
            Play.Lines(Pack(2, 0));
            Assert.Contains(Host.gui, g => g.kind == "Box" && g.text.EndsWith("Armor: 2" + nl + "Reliability: 4" + nl));
            Play.Lines(Pack(4, 0));
            Assert.Contains(Host.gui, g => g.kind == "Box" && g.text.EndsWith("Count: 30" + nl));
            pistol.item_name = "Пистолет";
            PlayerPrefs.SetInt("Language", 1);
            Play.Lines(Pack(0, 0));
            // With Language 1 the tooltip takes item_name and the translated stat label.
            Assert.Contains(Host.gui, g => g.kind == "Box" && g.text.StartsWith("Пистолет" + nl) && g.text.Contains(Strings.damage + ": 20"));
            PlayerPrefs.SetInt("Language", 0);
            Drag(Pack(2, 0), Slot(Inv.cell_armor));
            Play.Lines(Slot(Inv.cell_armor));   // an equipped item shows its tooltip too
            Assert.Contains(Host.gui, g => g.kind == "Box" && g.text.StartsWith("Armor_1" + nl));
            Assert.Empty(Host.errors);
        }
    }
}
