/*
 * Tests storage chests and traders through the inventory's storage view, using the Give, Drag,
 * Pack, At, Shown, Held and OnItem helpers of the inventory tests. Box turns a grid square of the
 * open storage into a mouse token by finding the drawn squares of the computed size, and In reads
 * the item in a storage cell. The tests cover filling at start, opening and closing, moving items
 * by right-click, drag and Take all, buying and selling against both sides' money, and items going
 * back to their storage when no target accepts them. Box needs a storage open and the frame drawn
 * before it is called.
 */
using static Game.Tests.InventoryTests;

namespace Game.Tests
{
    /// <summary>Storage chests and traders: the example's chest right of the start and trader left of it.</summary>
    public class StorageTests
    {
        /// <summary>
        /// Both look the component up on every use, so after a new Play.Start they point at the
        /// current scene's objects.
        /// </summary>
        static Storage Chest { get { return Level.storage.GetComponent<Storage>(); } }
        static Storage Trader { get { return Level.trader.GetComponent<Storage>(); } }

        /// <summary>Square (x, y) of the open storage's grid: its drawn squares, row by row.</summary>
        static string Box(int x, int y)
        {
            Storage s = Inv.storage;
            // Width capped at 1064, less the inventory width, 45 and 28, split over the columns;
            // for example a 1280 wide screen, inv_w 311 and 8 columns give (1064 − 311 − 73) / 8 =
            // 85.
            float size = (Mathf.Min(1064, Screen.width) - Inv.inv_w - 45 - 28) / s.w_count;
            // Squares are drawn row by row, so (x, y) is record y × w_count + x among textures of
            // that width: (1, 2) with 8 columns is the 18th, index 17; another texture of the same
            // width drawn earlier would shift the index.
            return At(Host.gui.Where(g => g.kind == "Texture" && Mathf.Abs(g.rect.width - size) < 0.01f).ElementAt(y * s.w_count + x).rect);
        }

        /// <summary>
        /// An empty square holds null, so this returns null for it instead of throwing.
        /// </summary>
        static Item In(Storage s, int x, int y) { return s.data[x, y] == null ? null : s.data[x, y].item; }

        [Fact]
        public void StoragesFillTheirGridAtStartDestroyWhatDoesNotFitAndAnEmptyOneLosesItsHighlight()
        {
            Play.Start();
            GameObject small = new GameObject("small_chest");
            Storage s = small.AddComponent<Storage>();
            s.w_count = 2;
            s.h_count = 2;
            // A 2 by 2 chest given five prefabs: only Canteen, Pills and Medkit end up in it, and
            // the AK47 copy is checked to be destroyed.
            s.items = new[] { Level.prefabs["AK47"], Level.prefabs["Canteen"], Level.prefabs["Pills"], Level.prefabs["Medkit"], Level.prefabs["Candy"] };
            Storage empty = new GameObject("empty_chest").AddComponent<Storage>();
            empty.items = new GameObject[0];
            // Two empty frames let the newly added components run their start-up.
            Play.Lines("", "");

            Assert.Equal(new[] { "Canteen", "Candy", "Pills", "Note", "BlueCard", "Ammo_556" }, Chest.getAllItems().Select(i => i.item_name_en));
            // Stored items are kept inactive in the scene and list the chest as their owner.
            Assert.All(Chest.getAllItems(), i => Assert.False(i.gameObject.activeInHierarchy));
            Assert.Same(Chest.gameObject, In(Chest, 0, 0).owner);
            Assert.Same(Chest.data[0, 0], Chest.data[0, 1].friendly);   // the canteen covers two squares
            Assert.NotNull(Level.storage.GetComponent<Hightlighter>());

            Assert.Equal(new[] { "Canteen", "Pills", "Medkit" }, s.getAllItems().Select(i => i.item_name_en));
            Assert.Empty(Object.FindObjectsOfType<ak47>());   // did not fit: destroyed
            Assert.NotNull(small.GetComponent<Hightlighter>());
            // A storage whose item list is empty gets no highlighter.
            Assert.Null(empty.GetComponent<Hightlighter>());
            Assert.Empty(Host.errors);
        }

        [Fact]
        public void UseOpensTheStorageViewAndUseOrTabClosesItAndAnEmptyOneSaysSo()
        {
            Play.Start();
            // The pistol is drawn first, so the first Use falls inside its Ready clip and is
            // ignored.
            Give("Pistol").activate(true);
            Play.Lines("MouseX=30", "Use", "");
            Assert.False(Inv.opened);   // not while the freshly drawn weapon plays its Ready clip
            Play.Lines("idle 30", "Use", "");
            Assert.True(Inv.opened);
            Assert.Same(Chest, Inv.storage);
            // Opening the view removes the chest's highlighter.
            Assert.Null(Level.storage.GetComponent<Hightlighter>());
            Assert.Contains(Host.gui, g => g.text == Strings.takeAll);
            Assert.DoesNotContain(Host.gui, g => g.texture == Inv.cell_helmet);   // the grid replaces the equipment
            Play.Lines("Use", "");
            Assert.False(Inv.opened);
            Assert.Null(Inv.storage);
            // Tab closes the storage view just as Use does; only a second Tab opens the plain
            // inventory.
            Play.Lines("Use", "", "Tab", "");
            Assert.False(Inv.opened);
            Assert.Null(Inv.storage);
            Play.Lines("Tab", "");   // the plain inventory again
            Assert.Contains(Host.gui, g => g.texture == Inv.cell_helmet);

            Play.Lines("Tab", "");
            Assert.False(Shown(Strings.storageEmpty));
            // getAllItems returns an array, so removing items while looping over it does not
            // disturb the loop.
            foreach (Item i in Chest.getAllItems()) Chest.removeItem(i);
            Play.Lines("idle 2");
            Assert.True(Shown(Strings.storageEmpty));
            Assert.Empty(Host.errors);
        }

        [Fact]
        public void TakeAllRightClickAndDraggingMoveItemsBetweenStorageAndBackpack()
        {
            Play.StartEmpty();
            Play.Lines("MouseX=30", "Use", "");
            Item[] held = Chest.getAllItems();   // Canteen (0,0)-(0,1), Candy, Pills, Note, BlueCard, Ammo_556 in row 0
            // A right-click on the canteen's second square moves the whole two-square item to
            // backpack (0,0)–(0,1) and hands ownership to the player.
            Play.Lines(Box(0, 1) + " rmb", "");
            Assert.Same(held[0], Inv.data[0, 0].item);
            Assert.Same(held[0], Inv.data[0, 1].item);
            Assert.Null(Chest.data[0, 1]);
            Assert.Same(Level.player, held[0].owner);

            Drag(Box(1, 0), Pack(3, 3));
            Assert.Same(held[1], Inv.data[3, 3].item);
            Assert.Null(Chest.data[1, 0]);
            // Dropped on chest square (6,2), the canteen again covers (6,2) and (6,3), and
            // ownership goes back to the chest.
            Drag(Pack(0, 0), Box(6, 2));   // the canteen keeps its footprint in the chest
            Assert.Same(Chest.data[6, 2], Chest.data[6, 3].friendly);
            Assert.Same(Chest.gameObject, held[0].owner);
            Assert.Null(Inv.data[0, 1]);
            Drag(Box(2, 0), Box(7, 0));   // within the chest
            Assert.Same(held[2], In(Chest, 7, 0));

            Play.Click(Strings.takeAll);
            Assert.Empty(Chest.getAllItems());
            Assert.All(Chest.data.Cast<Inventory.Cell>(), c => Assert.Null(c));
            // Candy was already in the backpack and Take all brings the five left in the chest: 1
            // + 5 = 6 items.
            Assert.Equal(6, Inv.getItemCount());
            Assert.Same(held[0], Inv.data[4, 1].item);   // first free squares, row by row
            Assert.Empty(Host.errors);
        }

        [Fact]
        public void TraderSellsAndBuysForMoneyAndRefusesWhatCannotBePaidOrIsNotForSale()
        {
            Play.StartEmpty();
            // MouseX=-30 turns the other way, toward the trader.
            Play.Lines("MouseX=-30", "Use", "");
            Assert.Same(Trader, Inv.storage);
            // AK47 (0,0) 4x2 for 300, Shotgun (4,0), Armor_1 (0,2) 150, Helmet_1 (2,2) 80, Ammo_545 (4,2) 10, Ammo_12, Grenade
            Item ak = In(Trader, 0, 0), helmet = In(Trader, 2, 2), ammo = In(Trader, 4, 2);
            Assert.Contains(Host.gui, g => g.text == "Средства персонажа: 100 RUB");
            Assert.DoesNotContain(Host.gui, g => g.text == Strings.takeAll);

            // A right-click buy is refused when the price is over the player's money, and the item
            // stays in its square.
            Play.Lines(Box(0, 0) + " rmb", "");   // 300 is more than the player's 100
            Assert.Equal(100, Inv.money);
            Assert.Same(ak, In(Trader, 0, 0));
            Drag(Box(1, 1), Pack(0, 0));   // dragged: refused and back to the trader
            Assert.Same(ak, In(Trader, 0, 0));
            Assert.Null(Inv.data[0, 0]);

            // The helmet costs 80: the player goes from 100 to 20 and the trader from 100 to 180.
            Drag(Box(2, 2), Pack(0, 0));
            Assert.Equal(20, Inv.money);
            Assert.Equal(180, Trader.money);
            Assert.Same(helmet, Inv.data[1, 1].item);
            Play.Lines("");
            Assert.Contains(Host.gui, g => g.text == "Средства персонажа: 180 RUB");

            ammo.sales = false;
            Play.Lines(Box(4, 2) + " rmb", "");
            Assert.Same(ammo, In(Trader, 4, 2));
            Assert.Equal(20, Inv.money);
            ammo.sales = true;
            // With sales back on, the ammo costs 10: the player goes from 20 to 10 and the trader
            // from 180 to 190.
            Play.Lines(Box(4, 2) + " rmb", "");
            Assert.Same(ammo, Inv.data[2, 0].item);
            Assert.Equal(10, Inv.money);
            Assert.Equal(190, Trader.money);

            helmet.sales = false;   // the player's item, not for sale: back to the backpack
            Drag(Pack(0, 0), Box(2, 2));
            Assert.Same(helmet, Inv.data[0, 0].item);
            Trader.money = 50;   // the trader cannot pay 80
            helmet.sales = true;
            Drag(Pack(0, 0), Box(2, 2));
            Assert.Same(helmet, Inv.data[0, 0].item);
            Assert.Equal(10, Inv.money);
            Trader.money = 190;
            // Selling the helmet back for 80: the player goes from 10 to 90 and the trader from
            // 190 to 110.
            Drag(Pack(0, 0), Box(2, 2));   // sold
            Assert.Same(helmet, In(Trader, 2, 2));
            Assert.Equal(90, Inv.money);
            Assert.Equal(110, Trader.money);
            Assert.Empty(Host.errors);
        }

        [Fact]
        public void AnItemThatNoTargetTakesGoesBackToItsStorageAndNothingChangesHandsUnpaid()
        {
            Play.Start();
            Play.Lines("MouseX=-30", "Use", "");
            Item shotgun = In(Trader, 4, 0), helmet = In(Trader, 2, 2);
            Inv.money = 10;
            Drag(Box(4, 0), "mouse=100,100");   // 250 is more than 10, released outside the panel
            Assert.Same(shotgun, In(Trader, 4, 0));
            Inv.money = 300;
            // Each of Tab, Escape and Use closes the view while the shotgun is held; after
            // reopening it is back in its trader square.
            foreach (string key in new[] { "Tab", "Escape", "Use" })
            {
                Play.Lines(Box(4, 0) + " lmb", "lmb " + key, "", "Use", "");   // closed while held, released, reopened
                Assert.Same(shotgun, In(Trader, 4, 0));
            }
            // Dropping a trader's item on the Drop area returns it unpaid: both money values are
            // unchanged, and Held still lists only the diary.
            Drag(Box(2, 2), At("Drop"));
            Assert.Same(helmet, In(Trader, 2, 2));
            Assert.Equal(300, Inv.money);
            Assert.Equal(100, Trader.money);
            Assert.Equal("Diary", Held);

            // Closes the trader and turns 60 units, from the trader's side to the chest's.
            Play.Lines("Use", "", "MouseX=60", "Use", "");
            Item candy = In(Chest, 1, 0);
            candy.canDrop = false;   // the chest refuses it: over a free square and over a taken one
            Drag(Box(1, 0), Box(7, 3));
            Assert.Same(candy, In(Chest, 1, 0));
            Drag(Box(1, 0), Box(2, 0));
            Assert.Same(candy, In(Chest, 1, 0));
            Assert.Empty(Host.errors);
        }
    }
}
