/*
 * Keeps the player's items in a w_count by h_count grid of Cell references, plus helmet, armor,
 * two weapon slots and four quick slots, and draws and drives all of it through IMGUI in OnGUI.
 * Every square an item covers holds its own Cell with the same Item, and each of those Cells
 * points through friendly to the item's top-left anchor Cell. Only the anchor has draw set, and
 * counting, lookup and removal all rely on that anchor. Moving an item takes two steps: a mouse
 * press lifts a Cell into drag and clears it from where it was, and a release over the backpack, a
 * slot, the storage grid or the drop bar places it. Update returns any leftover drag to the first
 * free spot of its owner. When storage is set, the storage's own grid replaces the equipment panel,
 * addItem charges money for goods bought from a trader, and hotkeys 1 to 4 use quick-slot items
 * and refill each slot from another item with the same name. A leftover item of the player's own
 * that the backpack has no room for lands at the player's feet.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reads weapon_controller, PlayerController, PlayerDiary, InventoryHelp and HUD with GetComponent
/// on its own GameObject whenever it needs them, and in Awake also reads the PlayerController of
/// the object tagged Player.
/// </summary>
public class Inventory :MonoBehaviour {
    /// <summary>
    /// One grid square or slot entry. friendly is the top-left anchor Cell of the item's footprint,
    /// and the anchor's friendly is itself. draw is set only on the anchor. x and y are grid
    /// coordinates and stay -1 on Cells that never went through placeItem, such as the ones Update
    /// builds for quick slots.
    /// </summary>
    public class Cell {
        public Item item;
        public Cell friendly;
        public bool draw;
        public int x=-1,y=-1;
    }

    public GUISkin guiSkin;
    public Texture2D cursor;
    /// <summary>
    /// Slot backgrounds come in sets. The plain texture marks an empty square. _free marks an
    /// occupied square or an allowed drop target. _meet marks a refused drop target or, in trader
    /// view, an item that is not for sale.
    /// </summary>
    public Texture2D cell;
    public Texture2D cell_free;
    public Texture2D cell_meet;
    public Texture2D cell_weapon;
    public Texture2D cell_weapon_free;
    public Texture2D cell_weapon_meet;
    public Texture2D cell_armor;
    public Texture2D cell_armor_free;
    public Texture2D cell_armor_meet;
    public Texture2D cell_helmet;
    public Texture2D cell_helmet_free;
    public Texture2D cell_helmet_meet;
    /// <summary>
    /// Placeholder images drawn inside an empty helmet, armor or weapon slot. one_t to four_t are
    /// the number labels shown in empty quick slots, both on the open panel and on the hotbar.
    /// </summary>
    public Texture2D armor_t;
    public Texture2D weapon_t;
    public Texture2D helmet_t;
    public Texture2D one_t;
    public Texture2D two_t;
    public Texture2D three_t;
    public Texture2D four_t;
    public AudioClip pickup_sound;
    /// <summary>
    /// True while the panel is up. Only open() and close() change it, and OnGUI draws the panel and
    /// handles drags only while it is set.
    /// </summary>
    public bool opened;
    /// <summary>
    /// Pressing this key toggles the panel in Update. When the diary or a note is showing, the key
    /// closes those first.
    /// </summary>
    public KeyCode key;
    /// <summary>
    /// Player funds. addItem subtracts an item's cost when buying from a trader and adds the same
    /// amount to the seller Storage's money.
    /// </summary>
    public int money;

    public AudioClip openSound;
    public AudioClip closeSound;

    /// <summary>
    /// Prefabs that Awake instantiates into the backpack. The array is set to null once they are
    /// handled, so it only seeds the starting inventory.
    /// </summary>
    [SerializeField]
    public GameObject[] items;
    /// <summary>
    /// The Cell the mouse is holding. While drag is set, its item is in no grid square and no slot,
    /// because the pickup code removed it from its source. A release handler, the drop bar, or
    /// Update's fallback must put it somewhere and then set drag back to null.
    /// </summary>
    private Cell drag;
    private GUIStyle style;
    [HideInInspector]
    public Cell[,] data;
    [HideInInspector]
    public Cell helmet;
    [HideInInspector]
    public Cell armor;
    [HideInInspector]
    public Cell weapon;
    [HideInInspector]
    public Cell weapon2;
    /// <summary>
    /// Read only by findItem(string), which checks it after the other equipment slots.
    /// </summary>
    private Cell boots;
    /// <summary>
    /// Quick slots accept only Usable items and never activate or deactivate them. Keys 1 to 4 in
    /// Update use these items. They are not part of data, so grid searches such as findItem and
    /// findCell never see them.
    /// </summary>
    [HideInInspector]
    public Cell quick1;
    [HideInInspector]
    public Cell quick2;
    [HideInInspector]
    public Cell quick3;
    [HideInInspector]
    public Cell quick4;
    /// <summary>
    /// The container or merchant currently shown beside the backpack. While it is non-null, OnGUI
    /// draws its grid instead of the equipment panel and addItem applies the trading rules. close()
    /// resets it to null.
    /// </summary>
    [HideInInspector]
    public Storage storage;
    /// <summary>
    /// Backpack size. Awake reads it once to allocate data, and every grid loop uses it as the
    /// index bound, so it must not change after Awake.
    /// </summary>
    public int w_count = 8;
    public int h_count = 10;
    public float max_weight = 45;
    /// <summary>
    /// Inset in pixels between a square or slot border and the item image drawn inside it, applied
    /// on every side. With the default 4, a 60-pixel slot shows a 52-pixel image.
    /// </summary>
    public float item_margin=4;

    /// <summary>
    /// Widths of the backpack panel and the equipment panel, recomputed on each open OnGUI pass
    /// from the current panel width. The dragged-item image after EndGroup reuses inv_w to size
    /// itself.
    /// </summary>
    [HideInInspector]
    public float inv_w,eq_w;

    /// <summary>
    /// Scroll offsets of the backpack and storage scroll views. The hit tests subtract their y so
    /// that a square's rect still matches the cursor after scrolling.
    /// </summary>
    private Vector2 scrollPosition=Vector2.zero,scrollPositionStorage=Vector2.zero;

    private void Awake()
    {
        // Sized from w_count and h_count as they stand when Awake runs. Every square starts null,
        // meaning empty.
        data = new Cell[w_count, h_count];  

        // Used only to measure tooltip height with CalcHeight at a fixed width of 200. Word wrap
        // makes long descriptions grow taller instead of wider.
        style = new GUIStyle();
        style.wordWrap = true;
        style.fontSize = 16;
        style.alignment = TextAnchor.MiddleLeft;

        // The hotspot at Vector2.zero puts the click point at the cursor texture's top-left
        // corner.
        Cursor.SetCursor(cursor, Vector2.zero, CursorMode.Auto);

        // Each prefab is instantiated and auto-placed. A clone that fits is handed to
        // PlayerController.deactivateItem on the Player-tagged object, and a clone that does not
        // fit is destroyed, so the starting list shrinks to what fits in the grid.
        foreach (GameObject item in items)
        {
           GameObject g= Instantiate(item);           
                if (addItem(g.GetComponent<Item>(),-1,-1))
                {
                    GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>().deactivateItem(g);
                }
                else Destroy(g);            
        }
        // After this line the starting list is gone, so Awake running again would add nothing.
        items = null;
    }

    /// <summary>
    /// Places item in the backpack and returns whether it did. With target_x and target_y both -1,
    /// it uses the first free spot found by a scan. With a target, it uses only that spot and
    /// returns false if any covered square is taken, without falling back to the scan. An item
    /// owned by another object while a trader storage is open is bought instead of just moved. On
    /// success the anchor gets draw and item.Take() is called.
    /// </summary>
    public bool addItem(Item item,int target_x,int target_y)
    {
         // Stays -1 until the scan below finds a top-left corner where the whole footprint fits.
         int x=-1, y=-1;
           
        // Rows run top to bottom and columns left to right, so the first fit is the highest spot,
        // then the leftmost. For a 2 by 3 item in the default 8 by 10 grid, only corners with _x
        // up to 6 and _y up to 7 pass the bounds test.
        for (int  _y = 0;  _y < h_count; _y++)
        {
            // The break in the column loop leaves only that loop. This check at the start of the
            // next row ends the scan once a corner is found.
            if (x >= 0 && y >= 0) break;
            for (int _x = 0; _x < w_count; _x++)
            {
                // A corner is tried only if its own square is empty. The footprint loop then
                // checks every covered square and stops at the first taken one.
                if (data[_x, _y] == null)
                {

                    bool free = true;

                    if (_x + item.w <= w_count && _y + item.h <= h_count)
                    {
                        for (int i = _y; i < _y + item.h; i++)
                        {
                            if (!free) break;
                            for (int j = _x; j < _x + item.w; j++)
                            {
                                if (data[j, i] != null)
                                {
                                    free = false;
                                    break;
                                }
                            }

                        }


                        // The first fitting corner wins. The scan runs even when a target is
                        // given, but the target path below ignores its result.
                        if (free)
                        {
                            x = _x;
                            y = _y;
                            break;
                        }
                    }
                }
            }
        }

        // A target must have its whole footprint inside the grid, because this path does not check
        // bounds. The OnGUI drop code checks bounds before it calls with a target.
        if (target_x > -1 && target_y > -1)
        {
            bool free = true;
            // Unlike the scan, this loop keeps going after it finds a taken square. The outcome is
            // the same: free ends false if any covered square is occupied.
            for (int i = target_y; i < target_y + item.h; i++)
            {
                for (int j = target_x; j < target_x + item.w; j++)
                {
                    if (data[j, i] != null)
                    {
                        free = false;
                    }
                }
            }
            if (free)
            {
                // Only one case costs money: the item belongs to another object, a storage is
                // open, and that storage is a trader. In that case an item without sales, or one
                // whose cost exceeds money, is refused. Otherwise, with money at 500 and a cost of
                // 300, money drops to 200 and the seller's Storage gains 300 before the item is
                // placed. The player's own items, unowned items and items from a non-trader
                // storage are placed for free.
                if (item.owner != null)
                {                    
                    if (item.owner != gameObject)
                    {
                        if (storage != null)
                        {
                            if (storage.trader)
                            {
                                if (item.sales)
                                {
                                    if (money >= item.cost)
                                    {
                                        money -= item.cost;
                                        // The seller is reached through item.owner, so on this
                                        // path the owner object must carry a Storage component.
                                        item.owner.GetComponent<Storage>().money += item.cost;
                                        placeItem(item, target_x, target_y);
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                                else return false;
                            }
                            else placeItem(item, target_x, target_y);
                        }
                        else placeItem(item, target_x, target_y);                        
                    }
                    else placeItem(item, target_x, target_y);
                }
                else placeItem(item, target_x, target_y);

                // Set after placeItem because placeItem creates fresh Cells. Only the anchor is
                // flagged, which is what lets OnGUI draw the item's image once across its whole
                // footprint.
                data[target_x, target_y].draw = true;
                item.Take();
                return true;
            }
            else return false;
        }

        // Reached only without a target, since a given target returns above whether it succeeds or
        // fails. The trade rules here match the target path, with the scan's corner used instead.
        if (x >= 0 && y >= 0)
        {
            if (item.owner != null)
            {                
                if (item.owner != gameObject)
                {
                    if (storage != null)
                    {                        
                            if (storage.trader)
                            {
                                if (item.sales)
                                {
                                    if (money >= item.cost)
                                    {
                                        money -= item.cost;
                                        item.owner.GetComponent<Storage>().money += item.cost;
                                    placeItem(item, x, y);
                                }
                                    else
                                    {
                                        return false;
                                    }
                                }
                                else return false;
                            }
                            else placeItem(item, x, y);
                    }
                    else placeItem(item, x, y);
                }
                else placeItem(item, x, y);
            }
            else placeItem(item, x, y);

            // Same anchor flag and Take call as on the target path.
            data[x, y].draw = true;
            item.Take();
            return true;
        }

        // No target and no free spot big enough, so nothing has changed and the caller decides
        // where the item goes instead.
        return false;
    }

    /// <summary>
    /// Writes a new Cell into every square of the item's footprint from corner (_x, _y), without
    /// checking whether those squares are free, so callers check first. The anchor square is
    /// written first, so each later Cell reads the anchor from data[_x, _y], and the anchor's
    /// friendly is itself. For example, a 2 by 2 item at (3, 1) fills (3,1), (4,1), (3,2) and
    /// (4,2), and all four friendly references lead to the Cell at (3,1).
    /// </summary>
    private void placeItem(Item item,int _x,int _y)
    {
        for (int y = _y; y < _y + item.h; y++)
        {
            for (int x = _x; x < _x + item.w; x++)
            {
                data[x, y] = new Cell();
                data[x, y].item = item;
                data[x, y].friendly = data[_x, _y];
                
                data[x, y].x = x;
                data[x, y].y = y;
                // Every pass sets the owner to this object, and addItem uses that later to decide
                // not to charge for the item again.
                data[x, y].item.owner = gameObject;
            }
        }

    }

    /// <summary>
    /// Returns every backpack item of the given type, each exactly once, by matching anchor Cells
    /// only. A first pass counts them to size the array and a second pass fills it in the same
    /// row-major order. Equipment and quick slots are not searched, and with no match the result is
    /// an empty array rather than null.
    /// </summary>
    public Item[] findItem(Item.ItemType type)
    {
        Item[] _item;
        int count = 0;
        for (int y = 0; y < h_count; y++)
        {
            for (int x = 0; x < w_count; x++)
            {
                // The reference test picks out the anchor Cell, whose friendly is itself, so a 2
                // by 3 item counts once instead of six times.
                if (data[x, y] != null && data[x, y].item.type == type && data[x, y].friendly == data[x, y])
                {
                    count++;
                }
            }
        }

        // The second pass repeats the exact filter of the first, so i ends equal to count and the
        // array is filled completely.
        _item = new Item[count];

        int i = 0;
        for (int y = 0; y < h_count; y++)
        {
            for (int x = 0; x < w_count; x++)
            {
                if (data[x, y] != null && data[x, y].item.type == type && data[x, y].friendly == data[x, y])
                {
                    _item[i] = data[x, y].item;
                    i++;
                }
            }
        }

        return _item;

    }

    /// <summary>
    /// Finds the first item whose item_name equals name. It searches the backpack row by row, then
    /// armor, helmet, weapon, weapon2 and boots in that order, and returns null when nothing
    /// matches. Any square of a multi-square item can match, which does no harm because all of them
    /// share the item. Quick slots are never searched, and Update relies on that to find a
    /// different copy when refilling a slot.
    /// </summary>
    public Item findItem(string name)
    {
        Item _item = null;

        for (int y = 0; y < h_count; y++)
        {
            // The column loop's break stops only that loop. This check stops the row loop once an
            // item has been found.
            if (_item != null) break;
            for (int x = 0; x < w_count; x++)
            {
                if (data[x, y] != null && 
                    data[x, y].item.item_name==name)
                {
                    _item = data[x, y].item;
                    break;
                }
            }
        }

        // The slot checks run only if the backpack had no match, so a backpack copy takes priority
        // over an equipped one.
        if (_item == null && armor != null && armor.item.item_name == name) _item = armor.item;
        if (_item == null && helmet != null && helmet.item.item_name == name) _item = helmet.item;
        if (_item == null && weapon != null && weapon.item.item_name == name) _item = weapon.item;
        if (_item == null && weapon2 != null && weapon2.item.item_name == name) _item = weapon2.item;
        if (_item == null && boots != null && boots.item.item_name == name) _item = boots.item;

        return _item;

    }

    /// <summary>
    /// Counts each backpack item once through its anchor Cell, then adds one for each filled armor,
    /// helmet or weapon slot. Quick slots and boots are not counted.
    /// </summary>
    public int getItemCount()
    {
        int count = 0;
        for (int y = 0; y < h_count; y++)
        {
            for (int x = 0; x < w_count; x++)
            {
                if (data[x, y] != null && data[x, y].friendly == data[x, y])
                {
                    count++;
                }
            }
        }

        if (armor != null) count++;
        if (helmet != null) count++;
        if (weapon != null) count++;
        if (weapon2 != null) count++;

        return count;
    }

    /// <summary>
    /// Returns the summed footprint area w * h of every backpack item and of the items in the
    /// helmet, armor and both weapon slots. A 2 by 3 item adds 6 and a 1 by 1 item adds 1.
    /// Quick-slot items are not included.
    /// </summary>
    public float getTotalWeight()
    {
        float weight = 0;
        int count = 0;
        for (int y = 0; y < h_count; y++)
        {
            for (int x = 0; x < w_count; x++)
            {
                // Only the anchor square of each item adds its area, so a footprint is counted
                // once however many squares it covers.
                if (data[x, y] != null && data[x, y].friendly == data[x, y])
                {count++;
                    weight = weight + (data[x, y].item.w * data[x, y].item.h);
                }
            }
        }

        if (armor != null)
        {
            count++;
            weight = weight + (armor.item.w * armor.item.h);
        }
        if (helmet != null)
        {
            count++;
            weight = weight + (helmet.item.w * helmet.item.h);
        }
        if (weapon != null)
        {
            count++;
            weight = weight +  (weapon.item.w * weapon.item.h);
        }
        if (weapon2 != null)
        {
            count++;
            weight = weight + (weapon2.item.w * weapon2.item.h);
        }

        return weight;
    }

    /// <summary>
    /// Gathers every held item: backpack anchors in row-major order, then armor, helmet, weapon,
    /// weapon2, then quick1 to quick4. Unlike getItemCount and getTotalWeight, this list includes
    /// the quick slots.
    /// </summary>
    public List<Item> getItems()
    {
        List<Item> _items = new List<Item>();
        for (int y = 0; y < h_count; y++)
        {
            for (int x = 0; x < w_count; x++)
            {
                if (data[x, y] != null && data[x, y].friendly == data[x, y])
                {
                    _items.Add(data[x, y].item);
                }
            }
        }

        if (armor != null) _items.Add(armor.item);
        if (helmet != null) _items.Add(helmet.item);
        if (weapon != null) _items.Add(weapon.item);
        if (weapon2 != null) _items.Add(weapon2.item);

        // Quick-slot items live outside data, so they are added here explicitly. Without these
        // lines they would be missing from the list.
        if (quick1 != null) _items.Add(quick1.item);
        if (quick2 != null) _items.Add(quick2.item);
        if (quick3 != null) _items.Add(quick3.item);
        if (quick4 != null) _items.Add(quick4.item);


        return _items;
    }

    /// <summary>
    /// Opens the panel only while the game is not paused, meaning timeScale is above zero, and the
    /// panel is closed. With a current weapon, opening also requires weapon_controller.canChange,
    /// and when a weapon model exists its Animation must not be playing. A key press during either
    /// of those waits does nothing and has to be repeated.
    /// </summary>
    public void open()
    {
       if(Time.timeScale>0)
        {
            if (!opened)
            {
                if (GetComponent<weapon_controller>().currentWeapon!=null)
                {
                    if (GetComponent<weapon_controller>().canChange)
                    {
                        if (GetComponent<weapon_controller>().currentModel != null)
                        {
                            if (!GetComponent<weapon_controller>().currentModel.GetComponent<Animation>().isPlaying)
                            {

                                // Freeing the cursor is what lets the player click the panel.
                                // DisablePlayer stops the player's own control while the panel is
                                // up.
                                opened = true;

                                Cursor.visible = true;
                                Cursor.lockState = CursorLockMode.None;

                                // The open sound plays only for the plain inventory, not when
                                // storage is attached.
                                if (storage == null) AudioSource.PlayClipAtPoint(openSound, transform.position);

                                GetComponent<PlayerController>().DisablePlayer();
                            }
                        }
                        else
                        {
                            // Same opening steps for a current weapon that has no model, so there
                            // is no animation to wait for.
                            opened = true;

                            Cursor.visible = true;
                            Cursor.lockState = CursorLockMode.None;

                            if (storage == null) AudioSource.PlayClipAtPoint(openSound, transform.position);

                            GetComponent<PlayerController>().DisablePlayer();
                        }
                    }
                }
                else
                {
                    // With no current weapon there is nothing to wait for, so the panel opens
                    // straight away.
                    opened = true;

                    Cursor.visible = true;
                    Cursor.lockState = CursorLockMode.None;

                    if (storage == null) AudioSource.PlayClipAtPoint(openSound, transform.position);

                    GetComponent<PlayerController>().DisablePlayer();
                }
            }
        }
    }

    /// <summary>
    /// Undoes open(): it needs an unpaused game and an open panel, then hides and locks the cursor
    /// and re-enables the player. The sound check runs before storage is cleared, so closing a
    /// container view is silent. Clearing storage means the next open shows the equipment panel.
    /// </summary>
    public void close()
    {
        if (Time.timeScale > 0)
        {
            if (opened)
            {
                opened = false;

                Cursor.visible = false;
                Cursor.lockState = CursorLockMode.Locked;

                GetComponent<PlayerController>().EnablePlayer();

                if (storage == null) AudioSource.PlayClipAtPoint(closeSound, transform.position);
                storage = null;
            }
        }
    }

    private Vector2 mpos = new Vector2();

    /// <summary>
    /// Handles the toggle key, returns an orphaned drag to its owner, and runs the quick-slot
    /// hotkeys 1 to 4.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(key))
        {
            if (!opened)
            {
                open();
            }
            else
            {
                // With the panel open, the key first closes the diary. On a later press it hides a
                // shown note, and only when neither is up does it close the inventory. OnGUI also
                // hides the panel while the diary or a note is showing.
                if (GetComponent<PlayerDiary>().opened)
                {
                    GetComponent<PlayerDiary>().closeDiary();
                }
                else
                {
                    if (!string.IsNullOrEmpty(GetComponent<PlayerDiary>().note))
                    {
                        GetComponent<PlayerDiary>().hideNote();
                    }
                    else
                    {
                        close();
                    }
                }
            }
        }

        // Whenever button 0 is not held, or goes down again, and something is still being dragged,
        // the item goes back to the first free spot of its owner: a storage's item to that storage,
        // even after close() let go of it, and the player's own item to the backpack, or to the
        // player's feet when the backpack has no room. The frame of the release is left to OnGUI's
        // drop targets, which Unity runs after Update; on a press the item is back before OnGUI
        // picks up the next one.
        if ((Input.GetMouseButton(0)==false && !Input.GetMouseButtonUp(0)) || Input.GetMouseButtonDown(0))
        {
            if (drag!=null)
            {
                if (drag.item.owner != gameObject) drag.item.owner.GetComponent<Storage>().addItem(drag.item,-1,-1);
                else if (!addItem(drag.item,-1,-1)) dropItem(drag.item);
                drag = null;
            }
        }

        // Key 1 uses the item in quick1. The lookup runs first, while the quick-slot item still
        // exists, and since findItem never searches quick slots it can only return another item
        // with the same item_name.
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            if (quick1 != null && quick1.item != null)
            {
                Item _item=findItem(quick1.item.item_name);
                // useItem acts only on Usable items and destroys one whose activation succeeds.
                // The slot below is refilled or emptied either way.
                useItem(quick1.item);
                if(_item!=null)
                {
                    // The found copy gets a fresh Cell with x and y at -1. clearCells then takes
                    // it out of the backpack grid, so it now lives only in the slot.
                    quick1 = new Cell();
                    quick1.item = _item;
                    clearCells(_item);
                }
                else
                {
                    // With no other copy left, the slot is emptied.
                    quick1.item = null;
                    quick1 = null;
                }
            }
        }

        // Same refill-or-empty sequence as key 1, applied to quick2.
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            if (quick2 != null && quick2.item != null)
            {
                Item _item = findItem(quick2.item.item_name);
                useItem(quick2.item);
                if (_item != null)
                {
                    quick2 = new Cell();
                    quick2.item = _item;
                    clearCells(_item);
                }
                else
                {
                    quick2.item = null;
                    quick2 = null;
                }
            }
        }

        // Same refill-or-empty sequence as key 1, applied to quick3.
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            if (quick3 != null && quick3.item != null)
            {
                Item _item = findItem(quick3.item.item_name);
                useItem(quick3.item);
                if (_item != null)
                {
                    quick3 = new Cell();
                    quick3.item = _item;
                    clearCells(_item);
                }
                else
                {
                    quick3.item = null;
                    quick3 = null;
                }
            }
        }

        // Same refill-or-empty sequence as key 1, applied to quick4.
        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            if (quick4 != null && quick4.item != null)
            {
                Item _item = findItem(quick4.item.item_name);
                useItem(quick4.item);
                if (_item != null)
                {
                    quick4 = new Cell();
                    quick4.item = _item;
                    clearCells(_item);
                }
                else
                {
                    quick4.item = null;
                    quick4 = null;
                }
            }
        }
    }

    /// <summary>
    /// Releases the dragged item into the world if its canDrop allows it, and otherwise sends it
    /// back to the first free backpack spot. drag is cleared in both cases. The dragged squares
    /// were already emptied at pickup, so nothing is cleared here. drag must not be null.
    /// </summary>
    public void dropItem()
    {
        if (drag.item.canDrop)
        {
            // With integer arguments Random.Range(0, 1) returns 0, so the item's self object is
            // placed exactly at this object's position before it is activated.
            drag.item.self.transform.position = transform.position + new Vector3(Random.Range(0, 1), Random.Range(0, 1), 0);
            drag.item.self.gameObject.SetActive(true);

            drag = null;
        }
        else
        {
            addItem(drag.item,-1,-1);

            drag = null;
        }
    }

    /// <summary>
    /// Moves item's self object to this object's position, activates it, and frees its backpack
    /// squares if it has any. For an item taken from a slot, findCell returns null and only the
    /// world placement happens. canDrop is not checked here, and the middle-click caller checks it
    /// itself.
    /// </summary>
    public void dropItem(Item item)
    {
        item.self.transform.position = transform.position + new Vector3(Random.Range(0, 1), Random.Range(0, 1), 0);
        item.self.gameObject.SetActive(true);
        Cell c = findCell(item);
        if (c != null)
        {
            // The footprint is walked from the anchor's coordinates reached through c.friendly, so
            // it does not matter which covered square c is.
            for (int y = c.friendly.y; y < c.friendly.y + c.item.h; y++)
            {
                for (int x = c.friendly.x; x < c.friendly.x + c.item.w; x++)
                {
                    data[x, y] = null;
                }
            }
        }
    }

    /// <summary>
    /// Returns the first grid Cell holding item in row-major order, or null when the item occupies
    /// no square. It compares by reference, so two items with the same name are told apart. Callers
    /// go through the returned Cell's friendly anchor, so which square comes back does not matter.
    /// </summary>
    public Cell findCell(Item item)
    {
        Cell c = null;

        for (int y = 0; y < h_count; y++)
        {
            if (c != null) break;
            for (int x = 0; x < w_count; x++)
            {
                if (data[x, y] != null && data[x, y].item == item)
                {
                    c = data[x, y];
                    break;
                }
            }
        }

        return c;
    }

    /// <summary>
    /// Frees the item's backpack squares, if any, and destroys its GameObject. Only backpack
    /// squares are cleared, and equipment and quick-slot fields are left as they are.
    /// </summary>
    public void destroyItem(Item item)
    {
        Cell c = findCell(item);
        if (c != null)
        {
            for (int y = c.friendly.y; y < c.friendly.y + c.item.h; y++)
            {
                for (int x = c.friendly.x; x < c.friendly.x + c.item.w; x++)
                {
                    data[x, y] = null;
                }
            }
        }

        // Destroy runs even when the item was in no grid square.
        Destroy(item.gameObject);
    }

    /// <summary>
    /// Frees the item's backpack squares and leaves the item itself untouched. Update uses it to
    /// take a refill item out of the grid after moving it into a quick slot.
    /// </summary>
    public void clearCells(Item item)
    {
        Cell c = findCell(item);
        if (c != null)
        {
            for (int y = c.friendly.y; y < c.friendly.y + c.item.h; y++)
            {
                for (int x = c.friendly.x; x < c.friendly.x + c.item.w; x++)
                {
                    data[x, y] = null;
                }
            }
        }
    }

    /// <summary>
    /// Calls the item's Activate and then activate(switching), and returns the result of the second
    /// call. useItem treats true as the item having been used up. Every equip path in OnGUI passes
    /// switching as true.
    /// </summary>
    public bool enableItem(Item item, bool switching = true)
    {
        item.Activate();
        return item.activate(switching);
      
    }

    /// <summary>
    /// Counterpart of enableItem, called when an item leaves an equipment slot, with the same order
    /// of the two calls.
    /// </summary>
    public void disableItem(Item item)
    {
        item.Deactivate(); 
        item.deactivate();
    }

    /// <summary>
    /// The equipment or quick-slot Cell under the cursor while nothing is dragged. The slot hit
    /// tests set it, the end of the open panel reads it once to draw its tooltip, and then it is
    /// reset to null, so a tooltip appears only on passes that hovered a slot.
    /// </summary>
    private Cell draw_cell;

    /// <summary>
    /// Draws and drives the whole screen on every IMGUI pass: a centred panel with the equipment
    /// slots or the open storage on the right and the backpack on the left, then the dragged item
    /// at the cursor, then the hotbar while closed. Mouse presses and releases are read inside the
    /// hit tests, so picking up and placing happen while drawing. Because each handler sets drag to
    /// null, a release is consumed by the first section that accepts it.
    /// </summary>
    public void OnGUI()
    {
        // The panel is at most 1064 by 598 and shrinks to fit the screen. On a 1920 by 1080 screen
        // it stays 1064 by 598, and its top-left corner, tPos, is (428, 241).
        float width = 1064;
        float height = 598;

        if (Screen.width < width) width = Screen.width;
        if (Screen.height < height) height = Screen.height; 
        float center = Screen.width / 2;
        Rect rect = new Rect(center - (width / 2), (Screen.height / 2) - (height / 2), width, height);
        Vector3 tPos = new Vector3(rect.x, rect.y, 0);
       
        PlayerDiary d = GetComponent<PlayerDiary>();

        // Nothing is drawn, not even the hotbar, while the diary is open, a note is showing, or
        // InventoryHelp is enabled.
        if (d.opened == false && string.IsNullOrEmpty(d.note) && GetComponent<InventoryHelp>().enabled==false)
        {


            // Every rect until EndGroup is relative to the panel's top-left corner, while
            // Input.mousePosition is in screen pixels with y counting up from the bottom. That is
            // why every hit test adds tPos.x or subtracts tPos.y.
            GUI.BeginGroup(rect);

            if (opened)
            {
                GUI.skin = guiSkin;
                GUI.depth = -100;


                // With width 1064, inv_w is 482 and the equipment panel eq_w is 1064 - 482 - 45 =
                // 537.
                inv_w = width / 2 - 50;

                if (storage == null)
                {
                    eq_w = width - inv_w - 45;
                    GUI.Box(new Rect(inv_w + 40, 5, eq_w, height - 10), string.Empty);

                    // ew is the width of each weapon slot, a third of eq_w minus 25, which is 154
                    // when eq_w is 537. The weapon slots take the height of the weapon cell
                    // texture.
                    float ew = (eq_w / 3) - 25;
                    float eh = cell_weapon.height;
                    //Helmet
                    Rect helmet_r = new Rect(inv_w + 40 + (eq_w / 2) - cell_weapon.width / 2, 30, cell_weapon.width, cell_weapon.height);

                    //Armor
                    Rect armor_r = new Rect(inv_w + 40 + (eq_w / 2) - cell_weapon.width / 2, 30 + cell_weapon.height + 10, cell_armor.width, cell_armor.height);

                    //Weapons
                    Rect weapon1_r = new Rect(inv_w + 60, 30 + eh + 10, ew, eh);
                    // The second weapon slot is right-aligned 25 pixels from the panel edge and
                    // sits at the same height as the first weapon slot and the armor slot.
                    Rect weapon2_r = new Rect(width - ew - 25, 30 + eh + 10, ew, eh);

                    //Quick 
                    Rect quick1_r = new Rect(inv_w + 40 + (eq_w / 2) - cell.width * 2, 50 + cell_weapon.height * 3 - 35, cell.width, cell.height);
                    // The four quick slots sit side by side, centred on the equipment panel, with
                    // quick1 starting two cell widths left of the centre line.
                    Rect quick2_r = new Rect(inv_w + 40 + (eq_w / 2) - cell.width, 50 + cell_weapon.height * 3 - 35, cell.width, cell.height);
                    Rect quick3_r = new Rect(inv_w + 40 + (eq_w / 2), 50 + cell_weapon.height * 3 - 35, cell.width, cell.height);
                    Rect quick4_r = new Rect(inv_w + 40 + (eq_w / 2) + cell.width, 50 + cell_weapon.height * 3 - 35, cell.width, cell.height);

                    // Flips mouse y to count down from the top using the panel height, and
                    // subtracting tPos.y in the tests turns this into the group-local y. On a
                    // 1080-pixel screen with height 598, tPos.y is 241, so a mouse y of 500 gives
                    // 98, which is tested against rect.y - 241, meaning local y 339 = 1080 - 500 -
                    // 241.
                    mpos = Input.mousePosition;
                    mpos = new Vector2(mpos.x, height - mpos.y);

                    // Every slot follows the same order. It draws the base texture, then under the
                    // cursor draws the free or meet overlay while dragging or records itself for
                    // the tooltip otherwise. It then picks up on press, places on release, and
                    // finally draws the item or placeholder on top.
                    GUI.DrawTexture(helmet_r, cell_helmet);
                    if (mpos.x > helmet_r.x + tPos.x && mpos.x < helmet_r.x + tPos.x + helmet_r.width && mpos.y > helmet_r.y - tPos.y && mpos.y < helmet_r.y - tPos.y + helmet_r.height)
                    {
                        if (drag != null)
                        {
                            if (drag.item.type == Item.ItemType.Helmet)
                            {
                                GUI.DrawTexture(helmet_r, cell_helmet_free);
                            }
                            else
                            {
                                GUI.DrawTexture(helmet_r, cell_helmet_meet);
                            }
                        }
                        else
                        {
                            if (helmet != null)
                            {
                                draw_cell = helmet;
                            }

                        }

                        // A press lifts the helmet into drag, empties the slot and deactivates the
                        // item.
                        if (Input.GetMouseButtonDown(0) && helmet != null)
                        {

                            drag = helmet;
                            helmet = null;
                            disableItem(drag.item);
                        }

                        if (Input.GetMouseButtonUp(0) && drag != null)
                        {
                            // Only a Helmet-type item is accepted. Any other release over this
                            // slot leaves drag set for the fallback in Update.
                            if (drag.item.type == Item.ItemType.Helmet)
                            {
                                // This is a swap. The old helmet goes to the first free backpack
                                // spot, or into the world when none fits, and is deactivated
                                // either way before the dragged Cell takes the slot and is
                                // activated.
                                if (helmet != null)
                                {
                                    if (addItem(helmet.item,-1,-1))
                                    {
                                        disableItem(helmet.item);

                                        helmet = drag;
                                        enableItem(helmet.item, true);

                                        drag = null;
                                    }
                                    else
                                    {
                                        disableItem(helmet.item);
                                        dropItem(helmet.item);

                                        helmet = drag;
                                        enableItem(helmet.item, true);

                                        drag = null;
                                    }
                                }
                                else
                                {
                                    // Empty slot: the dragged Cell is placed directly and
                                    // activated.
                                    helmet = drag;
                                    drag = null;
                                    enableItem(helmet.item, true);
                                }
                            }
                        }
                    }
                    if(helmet!=null)
                    GUI.DrawTexture(new Rect(helmet_r.x + item_margin, helmet_r.y + item_margin, helmet_r.width - item_margin * 2, helmet_r.height - item_margin * 2), helmet.item.image, ScaleMode.ScaleToFit);
                    else
                        GUI.DrawTexture(new Rect(helmet_r.x + item_margin, helmet_r.y + item_margin, helmet_r.width - item_margin * 2, helmet_r.height - item_margin * 2), helmet_t, ScaleMode.ScaleToFit);


                    // Weapon slot 1 accepts a Weapon or a grenade. When weapon2 is filled, an item
                    // of the same runtime class as weapon2's item is refused, so one kind of item
                    // cannot fill both weapon slots.
                    GUI.DrawTexture(weapon1_r, cell_weapon);
                    if (mpos.x > weapon1_r.x + tPos.x && mpos.x < weapon1_r.x + tPos.x + weapon1_r.width && mpos.y > weapon1_r.y - tPos.y && mpos.y < weapon1_r.y - tPos.y + weapon1_r.height)
                    {
                        if (drag != null)
                        {
                            if (weapon2 != null)
                            {
                                // Overlay test while dragging over a filled pair: the item must
                                // differ in class from weapon2 and be a Weapon, or Ammo whose
                                // ammoType is grenade.
                                if (weapon2.item.GetType() != drag.item.GetType() && (drag.item.type == Item.ItemType.Weapon || (drag.item.type == Item.ItemType.Ammo && ((Ammo)drag.item).ammoType == Item.AmmoType.grenade)))
                                {
                                    GUI.DrawTexture(weapon1_r, cell_weapon_free);
                                }
                                else
                                {
                                    GUI.DrawTexture(weapon1_r, cell_weapon_meet);
                                }
                            }
                            else
                            {
                                if (drag.item.type == Item.ItemType.Weapon || (drag.item.type == Item.ItemType.Ammo && ((Ammo)drag.item).ammoType == Item.AmmoType.grenade))
                                {
                                    GUI.DrawTexture(weapon1_r, cell_weapon_free);
                                }
                                else
                                {
                                    GUI.DrawTexture(weapon1_r, cell_weapon_meet);
                                }
                            }
                        }
                        else
                        {
                            if (weapon != null)
                            {
                                draw_cell = weapon;
                            }

                        }

                        // A press lifts the weapon into drag, empties the slot and deactivates the
                        // item.
                        if (Input.GetMouseButtonDown(0) && weapon != null)
                        {
                            drag = weapon;
                            weapon = null;
                            disableItem(drag.item);
                        }

                        // On release, an item of the same class as weapon2 stays in drag.
                        // Otherwise a Weapon or grenade item replaces weapon, and any old weapon
                        // goes to the backpack or, when the backpack is full, into the world.
                        if (Input.GetMouseButtonUp(0) && drag != null)
                        {
                            if (weapon2 != null)
                            {
                                if (weapon2.item.GetType() != drag.item.GetType())
                                {
                                    // On release, the grenade case is tested with the grenade
                                    // class.
                                    if (drag.item.type == Item.ItemType.Weapon || drag.item is grenade)
                                    {
                                        if (weapon != null)
                                        {
                                            if (addItem(weapon.item,-1,-1))
                                            {
                                                disableItem(weapon.item);

                                                weapon = drag;
                                                enableItem(weapon.item, true);

                                                drag = null;
                                            }
                                            else
                                            {
                                                disableItem(weapon.item);
                                                dropItem(weapon.item);

                                                weapon = drag;
                                                enableItem(weapon.item, true);

                                                drag = null;
                                            }
                                        }
                                        else
                                        {
                                            weapon = drag;
                                            drag = null;
                                            enableItem(weapon.item, true);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // weapon2 is empty, so only the kind of the dragged item matters.
                                if (drag.item.type == Item.ItemType.Weapon || drag.item is grenade)
                                {
                                    if (weapon != null)
                                    {
                                        if (addItem(weapon.item,-1,-1))
                                        {
                                            disableItem(weapon.item);

                                            weapon = drag;
                                            enableItem(weapon.item, true);

                                            drag = null;
                                        }
                                        else
                                        {
                                            disableItem(weapon.item);
                                            dropItem(weapon.item);

                                            weapon = drag;
                                            enableItem(weapon.item, true);

                                            drag = null;
                                        }
                                    }
                                    else
                                    {
                                        weapon = drag;
                                        drag = null;
                                        enableItem(weapon.item, true);
                                    }
                                }
                            }
                        }
                    }
                    if (weapon != null)
                        GUI.DrawTexture(new Rect(weapon1_r.x + item_margin, weapon1_r.y + item_margin, weapon1_r.width - item_margin * 2, weapon1_r.height - item_margin * 2), weapon.item.image, ScaleMode.ScaleToFit);
                    else
                        GUI.DrawTexture(new Rect(weapon1_r.x + item_margin, weapon1_r.y + item_margin, weapon1_r.width - item_margin * 2, weapon1_r.height - item_margin * 2), weapon_t, ScaleMode.ScaleToFit);


                    // Mirror of weapon slot 1 with weapon and weapon2 swapped: the class check is
                    // made against the item in weapon.
                    GUI.DrawTexture(weapon2_r, cell_weapon);
                    if (mpos.x > weapon2_r.x + tPos.x && mpos.x < weapon2_r.x + tPos.x + weapon2_r.width && mpos.y > weapon2_r.y - tPos.y && mpos.y < weapon2_r.y - tPos.y + weapon2_r.height)
                    {
                        if (drag != null)
                        {
                            if (weapon != null)
                            {
                                if (weapon.item.GetType() != drag.item.GetType() && (drag.item.type == Item.ItemType.Weapon || (drag.item.type == Item.ItemType.Ammo && ((Ammo)drag.item).ammoType == Item.AmmoType.grenade)))
                                {
                                    GUI.DrawTexture(weapon2_r, cell_weapon_free);
                                }
                                else
                                {
                                    GUI.DrawTexture(weapon2_r, cell_weapon_meet);
                                }
                            }
                            else
                            {
                                if (drag.item.type == Item.ItemType.Weapon || (drag.item.type == Item.ItemType.Ammo && ((Ammo)drag.item).ammoType == Item.AmmoType.grenade))
                                {
                                    GUI.DrawTexture(weapon2_r, cell_weapon_free);
                                }
                                else
                                {
                                    GUI.DrawTexture(weapon2_r, cell_weapon_meet);
                                }
                            }
                        }
                        else
                        {
                            if (weapon2 != null)
                            {
                                draw_cell = weapon2;
                            }

                        }

                        // A press lifts weapon2 into drag and deactivates its item.
                        if (Input.GetMouseButtonDown(0) && weapon2 != null)
                        {

                            drag = weapon2;
                            weapon2 = null;
                            disableItem(drag.item);
                        }

                        // On release, an item of the same class as weapon's item stays in drag.
                        // Otherwise a Weapon or grenade item replaces weapon2, and the old item
                        // goes to the backpack or into the world.
                        if (Input.GetMouseButtonUp(0) && drag != null)
                        {
                            if (weapon != null)
                            {
                                if (weapon.item.GetType() != drag.item.GetType())
                                {
                                    if (drag.item.type == Item.ItemType.Weapon || drag.item is grenade)
                                    {
                                        if (weapon2 != null)
                                        {
                                            if (addItem(weapon2.item,-1,-1))
                                            {
                                                disableItem(weapon2.item);

                                                weapon2 = drag;
                                                enableItem(weapon2.item, true);

                                                drag = null;
                                            }
                                            else
                                            {
                                                disableItem(weapon2.item);
                                                dropItem(weapon2.item);

                                                weapon2 = drag;
                                                enableItem(weapon2.item, true);

                                                drag = null;
                                            }
                                        }
                                        else
                                        {
                                            weapon2 = drag;
                                            drag = null;
                                            enableItem(weapon2.item, true);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // weapon is empty, so only the kind of the dragged item decides.
                                if (drag.item.type == Item.ItemType.Weapon || drag.item is grenade)
                                {
                                    if (weapon2 != null)
                                    {
                                        if (addItem(weapon2.item,-1,-1))
                                        {
                                            disableItem(weapon2.item);

                                            weapon2 = drag;
                                            enableItem(weapon2.item, true);
                                            drag = null;
                                        }
                                        else
                                        {
                                            disableItem(weapon2.item);
                                            dropItem(weapon2.item);
                                            weapon2 = drag;
                                            enableItem(weapon2.item, true);
                                            drag = null;
                                        }
                                    }
                                    else
                                    {
                                        weapon2 = drag;
                                        drag = null;
                                        enableItem(weapon2.item, true);
                                    }
                                }
                            }
                        }
                    }
                    if(weapon2!=null)
                    GUI.DrawTexture(new Rect(weapon2_r.x+item_margin, weapon2_r.y+item_margin, weapon2_r.width-item_margin*2, weapon2_r.height-item_margin*2), weapon2.item.image, ScaleMode.ScaleToFit);
                    else
                        GUI.DrawTexture(new Rect(weapon2_r.x + item_margin, weapon2_r.y + item_margin, weapon2_r.width - item_margin * 2, weapon2_r.height - item_margin * 2), weapon_t, ScaleMode.ScaleToFit);

                    // The armor slot follows the helmet pattern and accepts only Armor-type items.
                    GUI.DrawTexture(armor_r, cell_armor);
                    if (mpos.x > armor_r.x + tPos.x && mpos.x < armor_r.x + tPos.x + armor_r.width && mpos.y > armor_r.y - tPos.y && mpos.y < armor_r.y - tPos.y + armor_r.height)
                    {
                        if (drag != null)
                        {
                            if (drag.item.type == Item.ItemType.Armor)
                            {
                                GUI.DrawTexture(armor_r, cell_armor_free);
                            }
                            else
                            {
                                GUI.DrawTexture(armor_r, cell_armor_meet);
                            }
                        }
                        else
                        {
                            if (armor != null)
                            {
                                draw_cell = armor;
                            }


                        }

                        if (Input.GetMouseButtonDown(0) && armor != null)
                        {

                            drag = armor;
                            armor = null;
                            disableItem(drag.item);
                        }

                        if (Input.GetMouseButtonUp(0) && drag != null)
                        {
                            if (drag.item.type == Item.ItemType.Armor)
                            {
                                // This is a swap. The old armor goes to the backpack or into the
                                // world and is deactivated before the dragged Cell is placed and
                                // activated.
                                if (armor != null)
                                {
                                    if (addItem(armor.item,-1,-1))
                                    {
                                        disableItem(armor.item);

                                        armor = drag;
                                        enableItem(armor.item, true);

                                        drag = null;
                                    }
                                    else
                                    {
                                        disableItem(armor.item);
                                        dropItem(armor.item);
                                        armor = drag;
                                        enableItem(armor.item, true);
                                        drag = null;
                                    }
                                }
                                else
                                {
                                    armor = drag;
                                    drag = null;
                                    enableItem(armor.item, true);
                                }
                            }
                        }
                    }
                    if(armor!=null)
                    GUI.DrawTexture(new Rect(armor_r.x + item_margin, armor_r.y + item_margin, armor_r.width - item_margin * 2, armor_r.height - item_margin * 2), armor.item.image, ScaleMode.ScaleToFit);
                    else
                        GUI.DrawTexture(new Rect(armor_r.x + item_margin, armor_r.y + item_margin, armor_r.width - item_margin * 2, armor_r.height - item_margin * 2), armor_t, ScaleMode.ScaleToFit);

                    // Quick slots follow the same pattern but accept only Usable items and never
                    // call enableItem or disableItem, so items keep their inactive state here. An
                    // item displaced by a new one goes to the backpack or, when the backpack is
                    // full, into the world.
                    GUI.DrawTexture(quick1_r, cell);
                    if (mpos.x > quick1_r.x + tPos.x && mpos.x < quick1_r.x + tPos.x + quick1_r.width && mpos.y > quick1_r.y - tPos.y && mpos.y < quick1_r.y - tPos.y + quick1_r.height)
                    {
                        if (drag != null)
                        {

                            if (drag.item.type == Item.ItemType.Usable)
                            {
                                GUI.DrawTexture(quick1_r, cell_free);
                            }
                            else
                            {
                                GUI.DrawTexture(quick1_r, cell_meet);
                            }

                        }
                        else
                        {
                            if (quick1 != null)
                            {
                                draw_cell = quick1;
                            }

                        }

                        // A press over a filled quick slot picks it up without changing any item
                        // state.
                        if (Input.GetMouseButtonDown(0))
                        {
                            if (quick1 != null)
                            {
                                drag = quick1;
                                quick1 = null;
                            }
                        }

                        if (Input.GetMouseButtonUp(0) && drag != null)
                        {

                            if (drag.item.type == Item.ItemType.Usable)
                            {
                                if (quick1 != null)
                                {
                                    if (addItem(quick1.item,-1,-1))
                                    {
                                        quick1 = drag;
                                        drag = null;
                                    }
                                    else
                                    {
                                        dropItem(quick1.item);
                                        quick1 = drag;
                                        drag = null;
                                    }
                                }
                                else
                                {
                                    quick1 = drag;
                                    drag = null;
                                }
                            }
                        }
                    }
                    // An empty quick slot shows its number label across the whole slot rect
                    // instead of inset by item_margin.
                    if (quick1 != null)
                        GUI.DrawTexture(new Rect(quick1_r.x + item_margin, quick1_r.y + item_margin, quick1_r.width - item_margin * 2, quick1_r.height - item_margin * 2), quick1.item.image, ScaleMode.ScaleToFit);
                    else
                        GUI.DrawTexture(quick1_r, one_t);

                    // Same handling as quick1, for quick2.
                    GUI.DrawTexture(quick2_r, cell);
                    if (mpos.x > quick2_r.x + tPos.x && mpos.x < quick2_r.x + tPos.x + quick2_r.width && mpos.y > quick2_r.y - tPos.y && mpos.y < quick2_r.y - tPos.y + quick2_r.height)
                    {
                        if (drag != null)
                        {

                            if (drag.item.type == Item.ItemType.Usable)
                            {
                                GUI.DrawTexture(quick2_r, cell_free);
                            }
                            else
                            {
                                GUI.DrawTexture(quick2_r, cell_meet);
                            }

                        }
                        else
                        {
                            if (quick2 != null)
                            {
                                draw_cell = quick2;
                            }

                        }

                        if (Input.GetMouseButtonDown(0))
                        {
                            if (quick2 != null)
                            {
                                drag = quick2;
                                quick2 = null;
                            }
                        }

                        if (Input.GetMouseButtonUp(0) && drag != null)
                        {

                            if (drag.item.type == Item.ItemType.Usable)
                            {
                                if (quick2 != null)
                                {
                                    if (addItem(quick2.item,-1,-1))
                                    {
                                        quick2 = drag;
                                        drag = null;
                                    }
                                    else
                                    {
                                        dropItem(quick2.item);
                                        quick2 = drag;
                                        drag = null;
                                    }
                                }
                                else
                                {
                                    quick2 = drag;
                                    drag = null;
                                }
                            }
                        }
                    }
                    if (quick2 != null)
                        GUI.DrawTexture(new Rect(quick2_r.x + item_margin, quick2_r.y + item_margin, quick2_r.width - item_margin * 2, quick2_r.height - item_margin * 2), quick2.item.image, ScaleMode.ScaleToFit);
                    else
                        GUI.DrawTexture(quick2_r, two_t);

                    // Same handling as quick1, for quick3.
                    GUI.DrawTexture(quick3_r, cell);
                    if (mpos.x > quick3_r.x + tPos.x && mpos.x < quick3_r.x + tPos.x + quick3_r.width && mpos.y > quick3_r.y - tPos.y && mpos.y < quick3_r.y - tPos.y + quick3_r.height)
                    {
                        if (drag != null)
                        {

                            if (drag.item.type == Item.ItemType.Usable)
                            {
                                GUI.DrawTexture(quick3_r, cell_free);
                            }
                            else
                            {
                                GUI.DrawTexture(quick3_r, cell_meet);
                            }

                        }
                        else
                        {
                            if (quick3 != null)
                            {
                                draw_cell = quick3;
                            }

                        }

                        if (Input.GetMouseButtonDown(0))
                        {
                            if (quick3 != null)
                            {
                                drag = quick3;
                                quick3 = null;
                            }
                        }

                        if (Input.GetMouseButtonUp(0) && drag != null)
                        {

                            if (drag.item.type == Item.ItemType.Usable)
                            {
                                if (quick3 != null)
                                {
                                    if (addItem(quick3.item,-1,-1))
                                    {
                                        quick3 = drag;
                                        drag = null;
                                    }
                                    else
                                    {
                                        dropItem(quick3.item);
                                        quick3 = drag;
                                        drag = null;
                                    }
                                }
                                else
                                {
                                    quick3 = drag;
                                    drag = null;
                                }
                            }
                        }
                    }
                    if (quick3 != null)
                        GUI.DrawTexture(new Rect(quick3_r.x + item_margin, quick3_r.y + item_margin, quick3_r.width - item_margin * 2, quick3_r.height - item_margin * 2), quick3.item.image, ScaleMode.ScaleToFit);
                    else
                        GUI.DrawTexture(quick3_r, three_t);

                    // Same handling as quick1, for quick4.
                    GUI.DrawTexture(quick4_r, cell);
                    if (mpos.x > quick4_r.x + tPos.x && mpos.x < quick4_r.x + tPos.x + quick4_r.width && mpos.y > quick4_r.y - tPos.y && mpos.y < quick4_r.y - tPos.y + quick4_r.height)
                    {
                        if (drag != null)
                        {

                            if (drag.item.type == Item.ItemType.Usable)
                            {
                                GUI.DrawTexture(quick4_r, cell_free);
                            }
                            else
                            {
                                GUI.DrawTexture(quick4_r, cell_meet);
                            }

                        }
                        else
                        {
                            if (quick4 != null)
                            {
                                draw_cell = quick4;
                            }

                        }
                        if (Input.GetMouseButtonDown(0))
                        {
                            if (quick4 != null)
                            {
                                drag = quick4;
                                quick4 = null;
                            }
                        }

                        if (Input.GetMouseButtonUp(0) && drag != null)
                        {

                            if (drag.item.type == Item.ItemType.Usable)
                            {
                                if (quick4 != null)
                                {
                                    if (addItem(quick4.item,-1,-1))
                                    {
                                        quick4 = drag;
                                        drag = null;
                                    }
                                    else
                                    {
                                        dropItem(quick4.item);
                                        quick4 = drag;
                                        drag = null;
                                    }
                                }
                                else
                                {
                                    quick4 = drag;
                                    drag = null;
                                }
                            }
                        }
                    }
                    if (quick4 != null)
                        GUI.DrawTexture(new Rect(quick4_r.x + item_margin, quick4_r.y + item_margin, quick4_r.width - item_margin * 2, quick4_r.height - item_margin * 2), quick4.item.image, ScaleMode.ScaleToFit);
                    else
                        GUI.DrawTexture(quick4_r, four_t);


                }
                else
                {
                    // Storage view: the right panel shows storage's own grid in place of the
                    // equipment slots. Square size comes from the panel width, so with st_w at 537
                    // and a storage 8 columns wide, cw = (537 - 30 + 2) / 8 ≈ 63.6. Squares are
                    // square, so ah, the height of the scroll content, is cw times the storage's
                    // row count.
                    float st_x = inv_w + 40;
                    float st_w = (width - inv_w - 45);
                    float st_h = height - 90;
                    float cw = ((st_w - 30) + 2) / storage.w_count;
                    float ch = cw;
                    float ah = ch * storage.h_count;

                    GUI.Box(new Rect(st_x, 5, st_w, height-10),string.Empty);

                    string st_label = string.Empty;

                    if(storage!=null)
                    {
                        st_label = string.Empty;
                    }

                    GUI.Label(new Rect(width - inv_w - 50, 10, 200, 40), st_label);

                    // take_all_r spans the storage panel's bottom bar and holds the take-all
                    // button. money_r is narrower and holds the trader's money label.
                    Rect take_all_r = new Rect(st_x + 5, height - 45, st_w - 10, 35);
                    Rect money_r = new Rect(st_x + 10, height - 45, inv_w - 55, 35);

                    // A trader shows storage.money with a RUB suffix, and any other storage gets a
                    // take-all button instead.
                    if (storage.trader)
                    {
                        GUI.Label(money_r, "Средства персонажа: " + storage.money + " RUB");
                    }
                    else
                    {
                        GUIStyle _style = new GUIStyle(guiSkin.box);
                        _style.alignment = TextAnchor.UpperCenter;
                        if (GUI.Button(take_all_r, Strings.takeAll, _style))
                        {
                            // Take all moves each storage item that fits into the backpack and
                            // removes it from the storage only when addItem succeeded, so items
                            // that do not fit stay behind. addItem charges nothing here because
                            // this storage is not a trader.
                            Item[] _items = storage.getAllItems();
                            for (int i = 0; i < _items.Length; i++)
                            {
                                if (addItem(_items[i],-1,-1))
                                {
                                    storage.removeItem(_items[i]);
                                }
                            }
                        }
                    }

                    // Rects inside the scroll view are relative to its content, so squares are
                    // laid out from (0, 0) at x * cw, y * ch.
                    scrollPositionStorage = GUI.BeginScrollView(new Rect(st_x + 5, 40, st_w - 10, st_h), scrollPositionStorage, new Rect(0, 0, st_w - 30, ah), false, true);

                    for (int y = 0; y < storage.h_count; y++)
                    {
                        for (int x = 0; x < storage.w_count; x++)
                        {
                            // Occupied squares use cell_free, except in a trader, where items
                            // without sales use cell_meet to show they cannot be bought.
                            if (storage.data[x, y] != null)
                            {
                                if (storage.trader)
                                {
                                    if (storage.data[x, y].item.sales)
                                    {
                                        GUI.DrawTexture(new Rect(x * cw, y * ch, cw, ch), cell_free);
                                    }
                                    else
                                    {
                                        GUI.DrawTexture(new Rect(x * cw, y * ch, cw, ch), cell_meet);
                                    }
                                }
                                else
                                {
                                    GUI.DrawTexture(new Rect(x * cw, y * ch, cw, ch), cell_free);
                                }
                            }
                            else
                            {
                                GUI.DrawTexture(new Rect(x * cw, y * ch, cw, ch), cell);
                            }

                        }
                    }

                    // mps is the cursor relative to the scroll view's left edge, kept in the
                    // tPos-offset form, so the tests add tPos.x and subtract tPos.y and the scroll
                    // offset. mpss keeps the screen x and is used only to place tooltips.
                    Vector2 mps = Input.mousePosition;
                    mps = new Vector2(mps.x - st_x - 5, height - mps.y - 40);

                    Vector2 mpss = Input.mousePosition;
                    mpss = new Vector2(mpss.x, height - mpss.y - 20);

                    bool storage_clear = false;

                    // Drop into storage runs only while dragging. It finds the square under the
                    // cursor, checks whether the whole footprint fits and is free there, tints the
                    // covered squares with cell_free or cell_meet, and tries to place the item on
                    // release.
                    for (int y = 0; y < storage.h_count; y++)
                    {
                        if (drag == null) break;
                        for (int x = 0; x < storage.w_count; x++)
                        {
                            if (drag == null) break;
                            if (drag != null)
                            {

                                Rect cr = new Rect(x * cw, y * ch, cw, ch);


                                if (mps.x > cr.x + tPos.x && mps.x < cr.x + tPos.x + cr.width && mps.y > cr.y - tPos.y - scrollPositionStorage.y && mps.y < cr.y - tPos.y - scrollPositionStorage.y + cr.height)
                                {
                                    bool item_free = true;

                                    // A footprint running past the right or bottom edge counts as
                                    // not free. The tint loop below skips squares outside the
                                    // grid.
                                    if (y + drag.item.h > storage.h_count || x + drag.item.w > storage.w_count)
                                    {
                                        item_free = false;
                                    }
                                    if (item_free)
                                    {
                                        for (int i = y; i < y + drag.item.h; i++)
                                        {
                                            if (!item_free) break;
                                            for (int j = x; j < x + drag.item.w; j++)
                                            {
                                                if (storage.data[j, i] != null)
                                                {
                                                    item_free = false;
                                                    break;
                                                }
                                            }

                                        }
                                    }

                                    for (int i = y; i < y + drag.item.h; i++)
                                    {
                                        for (int j = x; j < x + drag.item.w; j++)
                                        {
                                            if (item_free)
                                            {
                                                if (i < storage.h_count && j < storage.w_count)
                                                {
                                                    GUI.DrawTexture(new Rect(j * cw, i * ch, cw, ch), cell_free);
                                                }
                                            }
                                            else
                                            {
                                                if (i < storage.h_count && j < storage.w_count)
                                                {
                                                    GUI.DrawTexture(new Rect(j * cw, i * ch, cw, ch), cell_meet);
                                                }
                                            }
                                        }
                                    }

                                    // On a release over a free spot the item goes exactly there,
                                    // and otherwise to the storage's first free spot. If canDrop
                                    // is false or the storage refuses, the item returns to its
                                    // owner: the backpack or this storage.
                                    if (Input.GetMouseButtonUp(0))
                                    {
                                        if (item_free)
                                        {
                                            if (drag.item.canDrop == false || storage.addItem(drag.item, x, y) == false)
                                            {
                                                if (drag.item.owner != storage.gameObject)
                                                {
                                                    addItem(drag.item,-1,-1);
                                                }
                                                else storage.addItem(drag.item,-1,-1);
                                            }

                                            // storage_clear clears drag only after both loops. The
                                            // break leaves only the column loop, and later rows
                                            // cannot match because the cursor lies over a single
                                            // square.
                                            storage_clear = true;
                                            break;
                                        }
                                        else
                                        {
                                            if (drag.item.canDrop == false || storage.addItem(drag.item,-1,-1) == false)
                                            {
                                                if (drag.item.owner != storage.gameObject)
                                                {
                                                    addItem(drag.item,-1,-1);
                                                }
                                                else storage.addItem(drag.item,-1,-1);
                                            }

                                            storage_clear = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (storage_clear)
                    {
                        drag = null;
                    }

                    // Images are drawn after the tint so they sit on top. Only anchors have draw
                    // set, and each image spans item.w by item.h squares minus item_margin on
                    // every side.
                    for (int y = 0; y < storage.h_count; y++)
                    {
                        for (int x = 0; x < storage.w_count; x++)
                        {
                            if (storage.data[x, y] != null)
                            {
                                Rect ir = new Rect((item_margin) + x * cw, (item_margin) + y * ch, cw * storage.data[x, y].item.w - item_margin * 2, ch * storage.data[x, y].item.h - item_margin * 2);
                                if (storage.data[x, y].draw)
                                {
                                    GUI.DrawTexture(ir, storage.data[x, y].item.image, ScaleMode.ScaleToFit);
                                }
                            }
                        }
                    }

                    GUI.EndScrollView();

                    // Tooltip and pickup pass for the storage, run after EndScrollView so the
                    // tooltip is not clipped by the view. The extra y bounds limit hits to roughly
                    // the visible scroll area, so rows scrolled out of view cannot be hovered.
                    for (int y = 0; y < storage.h_count; y++)
                    {
                        for (int x = 0; x < storage.w_count; x++)
                        {
                            if (storage.data[x, y] != null)
                            {
                                Rect r = new Rect(x * cw, y * ch, cw, ch);
                                if (mps.y > 0 - tPos.y && mps.y < height - 88 - tPos.y && mps.x > r.x + tPos.x && mps.x < r.x + tPos.x + r.width && mps.y > r.y - tPos.y - scrollPositionStorage.y && mps.y < r.y - tPos.y - scrollPositionStorage.y + r.height)
                                {
                                    string _count = string.Empty;
                                    string _damage = string.Empty;
                                    string _armor = string.Empty;
                                    string _armor_r = string.Empty;
                                    string _weapon_r = string.Empty;

                                    // Stat lines are added by type. Ammo shows its size as a
                                    // count, Weapon its damage and reliability, and Armor or
                                    // Helmet their strength and reliability. Each cast relies on
                                    // the type field matching the item's class.
                                    if (storage.data[x, y].item.type == Item.ItemType.Ammo)
                                    {
                                        _count = Strings.count + ": " + ((Ammo)storage.data[x, y].item).size.ToString() + System.Environment.NewLine;
                                    }

                                    if (storage.data[x, y].item.type == Item.ItemType.Weapon)
                                    {
                                        _damage = Strings.damage + ": " + ((WeaponItem)storage.data[x, y].item).weaponDamage.ToString() + System.Environment.NewLine;
                                        _weapon_r = Strings.reliability + ": " + ((WeaponItem)storage.data[x, y].item).weaponReliability.ToString() + System.Environment.NewLine;
                                    }

                                    if (storage.data[x, y].item.type == Item.ItemType.Armor || storage.data[x, y].item.type == Item.ItemType.Helmet)
                                    {
                                        _armor = Strings.armor + ": " + ((Armor)storage.data[x, y].item).armorStrength.ToString() + System.Environment.NewLine;
                                        _armor_r = Strings.reliability + ": " + ((Armor)storage.data[x, y].item).armorReliability.ToString() + System.Environment.NewLine;
                                    }

                                    // The tooltip shows only while nothing is being dragged.
                                    if (drag == null)
                                    {
                                        string item_label_name = storage.data[x, y].item.item_name, item_label_desc = storage.data[x, y].item.item_description;
                                        // Language preference 0, which is also the default when
                                        // the key is unset, selects the _en name and description.
                                        // Any other value keeps item_name and item_description.
                                        if (PlayerPrefs.GetInt("Language", 0) == 0)
                                        {
                                            item_label_name = storage.data[x, y].item.item_name_en;
                                            item_label_desc = storage.data[x, y].item.item_description_en;
                                        }

                                        string itemdesc = item_label_name + System.Environment.NewLine + System.Environment.NewLine + item_label_desc + System.Environment.NewLine + System.Environment.NewLine +  _count + _damage + _armor + _armor_r + _weapon_r;
                                        // Tooltip width is fixed at 200, and its height comes from
                                        // the wrapped text measured with style.
                                        float itemh = style.CalcHeight(new GUIContent(itemdesc), 200);
                                        // The box shifts left by 200 once the cursor's screen x
                                        // passes inv_w * 1.5 + 200. It flips above the cursor when
                                        // the cursor is in the lower half of the screen, since
                                        // Input y counts up from the bottom. Items with a wear bar
                                        // move up another 50 so the 64-pixel wear box below the
                                        // text still fits.
                                        float tx = mpss.x;
                                        if (mpss.x > inv_w + (inv_w / 2) + 200)
                                            tx = mpss.x - 200;
                                        float ty = mpss.y;
                                        if (Input.mousePosition.y < Screen.height / 2)
                                            ty = mpss.y - itemh - 50;
                                        if (storage.data[x, y].item.type == Item.ItemType.Armor || storage.data[x, y].item.type == Item.ItemType.Helmet || storage.data[x, y].item.type == Item.ItemType.Weapon)
                                        if (Input.mousePosition.y < Screen.height / 2)
                                            ty -= 50;
                                        GUI.Box(new Rect(tx - tPos.x, ty + tPos.y + 50, 200, itemh), itemdesc);
                                        if (storage.data[x, y].item.type == Item.ItemType.Armor || storage.data[x, y].item.type == Item.ItemType.Helmet || storage.data[x, y].item.type == Item.ItemType.Weapon)
                                        {
                                            GUIStyle _style = new GUIStyle(guiSkin.box);
                                            _style.alignment = TextAnchor.UpperCenter;
                                            _style.contentOffset = new Vector2(0, _style.contentOffset.y);
                                            GUI.Box(new Rect(tx - tPos.x, ty + tPos.y + 50 + itemh, 200, 64), Strings.deprecation,_style);
                                            HUD hud = GetComponent<HUD>();
                                            // The fill width p scales healthBar.width by hudScale
                                            // and by the health fraction, with a floor of 4 so
                                            // that the inner width p - 4 never goes negative. For
                                            // example, width 200, hudScale 0.5 and health 30 of 60
                                            // give p = 50 and a 46-pixel indicator.
                                            float p=hud.healthBar.width*hud.hudScale*storage.data[x, y].item.item_health/storage.data[x, y].item.item_max_health;
                                            if (p < 4) p = 4;
                                            float sc = 0.5f;
                                            GUI.DrawTexture(new Rect(tx +17- tPos.x, ty + tPos.y + 50 + itemh+32, hud.healthBar.width*sc, hud.healthBar.height * sc), hud.healthBar);
                                            GUI.DrawTexture(new Rect(tx + 17 + 2 - tPos.x, ty + tPos.y + 50 + itemh + 32 +2, p-4, hud.healthBar.height * sc - 4), hud.healthIndicator);
                                        }
                                    }

                                    if (Input.GetMouseButtonDown(0))
                                    {

                                        // Pressing lifts the storage item: drag takes the pressed
                                        // Cell, and every square of its footprint, found from the
                                        // anchor through friendly, is emptied. item.owner still
                                        // names the previous holder until a placement changes it,
                                        // which is how addItem knows to charge for trader goods.
                                        drag = storage.data[x, y];
                                        for (int i = drag.friendly.y; i < drag.friendly.y + drag.item.h; i++)
                                        {
                                            for (int j = drag.friendly.x; j < drag.friendly.x + drag.item.w; j++)
                                            {
                                                storage.data[j, i] = null;
                                            }
                                        }
                                    }

                                    // Right click moves the item straight to the first free
                                    // backpack spot under the same trade rules, and removes it
                                    // from the storage only if that succeeded.
                                    if (Input.GetMouseButtonDown(1))
                                    {
                                        Cell c = storage.data[x, y];
                                        if (addItem(c.item,-1,-1))
                                        {
                                            storage.removeItem(c.item);
                                        }
                                    }
                                }

                            }
                        }
                    }
                }

                // Backpack panel on the left, drawn in both views.
                GUI.Box(new Rect(5, 5, inv_w + 30, height - 10),string.Empty);



                // Drop bar under the backpack. Its label turns red while something is dragged over
                // it, and a release drops the item into the world only if this object already owns
                // it, so goods still owned by a storage go back to the storage instead. dropItem()
                // falls back to the backpack when canDrop is false.
                Rect b_r = new Rect(10, height - 45, inv_w + 20, 35);
                Vector2 bs = Input.mousePosition;
                bs = new Vector2(bs.x, height - bs.y);
                if (bs.x > b_r.x + tPos.x && bs.x < b_r.x + tPos.x + b_r.width && bs.y > b_r.y - tPos.y && bs.y < b_r.y - tPos.y + b_r.height)
                {
                    if (drag != null)
                    {
                        GUI.contentColor = Color.red;
                    }
                    if (Input.GetMouseButtonUp(0) && drag != null)
                    {

                        if (drag.item.owner == gameObject)
                        {
                            dropItem();
                        }
                        else
                        {
                            storage.addItem(drag.item,-1,-1);
                            drag = null;
                        }
                    }
                }
                GUIStyle drop_style = new GUIStyle(guiSkin.box);
                drop_style.alignment = TextAnchor.UpperCenter;
                GUI.Box(b_r, Strings.drop, drop_style);
                // contentColor is reset after drawing so the red does not carry over to later
                // controls.
                GUI.contentColor = Color.white;

                GUI.Label(new Rect(15, 10, 200, 40), Strings.inventory);

                // Squares are (inv_w + 2) / w_count wide and square. With inv_w at 482 and 8
                // columns that is 60.5 pixels, so 10 rows make tw = 605, taller than the 508-pixel
                // view, and the grid scrolls.
                float h = height - 90;

                float w = ((inv_w + 2) / w_count);
                float gh = w;
                float tw = gh * h_count;

                scrollPosition = GUI.BeginScrollView(new Rect(10, 40, inv_w + 20, h), scrollPosition, new Rect(0, 0, inv_w, tw), false, true);

                for (int y = 0; y < h_count; y++)
                {
                    for (int x = 0; x < w_count; x++)
                    {
                        // In trader view, the player's items without sales show cell_meet.
                        // Everywhere else, every occupied square uses cell_free.
                        if (data[x, y] != null)
                        {
                            if (storage != null && storage.trader)
                            {
                                if (data[x, y].item.sales)
                                {
                                    GUI.DrawTexture(new Rect(x * w, y * gh, w, gh), cell_free);
                                }
                                else
                                {
                                    GUI.DrawTexture(new Rect(x * w, y * gh, w, gh), cell_meet);
                                }
                            }
                            else {
                                GUI.DrawTexture(new Rect(x * w, y * gh, w, gh), cell_free);
                            }

                        }
                        else
                        {
                            GUI.DrawTexture(new Rect(x * w, y * gh, w, gh), cell);
                        }

                    }
                }

                // Cursor relative to the scroll view's left edge at x 10 and top edge at y 40, in
                // the same tPos-offset form as mpos.
                Vector2 ms = Input.mousePosition;
                ms = new Vector2(ms.x - 10, height - ms.y - 40);

                bool clear = false;

                // Drop into the backpack uses the same hit test, fit check and tint as the storage
                // grid, but against data and w_count by h_count.
                for (int y = 0; y < h_count; y++)
                {
                    if (drag == null) break;
                    for (int x = 0; x < w_count; x++)
                    {
                        if (drag == null) break;
                        if (drag != null)
                        {

                            Rect cr = new Rect(x * w, y * gh, w, gh);


                            if (ms.x > cr.x + tPos.x && ms.x < cr.x + tPos.x + cr.width && ms.y > cr.y - tPos.y - scrollPosition.y && ms.y < cr.y - tPos.y - scrollPosition.y + cr.height)
                            {
                                bool item_free = true;

                                if (y + drag.item.h > h_count || x + drag.item.w > w_count)
                                {
                                    item_free = false;
                                }
                                if (item_free)
                                {
                                    for (int i = y; i < y + drag.item.h; i++)
                                    {
                                        if (!item_free) break;
                                        for (int j = x; j < x + drag.item.w; j++)
                                        {
                                            if (data[j, i] != null)
                                            {
                                                item_free = false;
                                                break;
                                            }
                                        }

                                    }
                                }

                                for (int i = y; i < y + drag.item.h; i++)
                                {
                                    for (int j = x; j < x + drag.item.w; j++)
                                    {
                                        if (item_free)
                                        {
                                            if (i < h_count && j < w_count)
                                            {
                                                GUI.DrawTexture(new Rect(j * w, i * gh, w, gh), cell_free);
                                            }
                                        }
                                        else
                                        {
                                            if (i < h_count && j < w_count)
                                            {
                                                GUI.DrawTexture(new Rect(j * w, i * gh, w, gh), cell_meet);
                                            }
                                        }
                                    }
                                }

                                // On a release over a free spot, addItem gets that exact corner,
                                // and otherwise it picks the first free spot. If that fails, an
                                // item from elsewhere is handed to the open storage through
                                // storage.addItem, or dropped into the world when no storage is
                                // open, while this object's own item is dropped into the world.
                                if (Input.GetMouseButtonUp(0))
                                {
                                    if (item_free)
                                    {
                                        // With a free target, addItem can only fail through the
                                        // trade rules, for example a trader item the player cannot
                                        // afford or one without sales.
                                        if (addItem(drag.item,x,y)==false)
                                        {
                                            if (drag.item.owner != gameObject)
                                            {
                                                if (storage != null)
                                                {
                                                    storage.addItem(drag.item,-1,-1);
                                                }
                                                else
                                                {
                                                    dropItem(drag.item);
                                                }
                                            }
                                            else
                                            {
                                                dropItem(drag.item);
                                            }
                                        }
                                        clear = true;
                                        break;
                                    }
                                    else
                                    {
                                        if (addItem(drag.item,-1,-1)==false)
                                        {
                                            if (drag.item.owner != gameObject)
                                            {
                                                if (storage != null)
                                                {
                                                    storage.addItem(drag.item,-1,-1);
                                                }
                                                else
                                                {
                                                    dropItem(drag.item);
                                                }
                                            }
                                            else
                                            {
                                                dropItem(drag.item);
                                            }
                                        }

                                        clear = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                // Cleared after the loops, for the same reason as storage_clear.
                if (clear)
                {
                    drag = null;
                }

                for (int y = 0; y < h_count; y++)
                {
                    for (int x = 0; x < w_count; x++)
                    {
                        if (data[x, y] != null)
                        {
                            // Each anchor's image spans its full footprint minus item_margin on
                            // every side. For a 2 by 3 item with 60.5-pixel squares, the image is
                            // 113 by 173.5 pixels.
                            Rect ir = new Rect((item_margin) + x * w, (item_margin) + y * gh, w * data[x, y].item.w - item_margin * 2, gh * data[x, y].item.h - item_margin * 2);
                            if (data[x, y].draw)
                            {
                                GUI.DrawTexture(ir, data[x, y].item.image, ScaleMode.ScaleToFit);
                            }
                        }
                    }
                }

                GUI.EndScrollView();

                // Tooltip and action pass for the backpack, run after EndScrollView, with the same
                // visible-area limits as the storage pass.
                for (int y = 0; y < h_count; y++)
                {
                    for (int x = 0; x < w_count; x++)
                    {
                        if (data[x, y] != null)
                        {
                            Rect r = new Rect(x * w, y * gh, w, gh);
                            if (ms.y > 0 - tPos.y && ms.y < height - 88 - tPos.y && ms.x > r.x + tPos.x && ms.x < r.x + tPos.x + r.width && ms.y > r.y - tPos.y - scrollPosition.y && ms.y < r.y - tPos.y - scrollPosition.y + r.height)
                            {
                                string _count = string.Empty;
                                string _damage = string.Empty;
                                string _armor = string.Empty;
                                string _weapon_r = string.Empty;
                                string _armor_r = string.Empty;

                                if (data[x, y].item.type == Item.ItemType.Ammo)
                                {
                                    _count = Strings.count + ": " + ((Ammo)data[x, y].item).size.ToString() + System.Environment.NewLine;
                                }

                                if (data[x, y].item.type == Item.ItemType.Weapon)
                                {
                                    _damage = Strings.damage + ": " + ((WeaponItem)data[x, y].item).weaponDamage.ToString() + System.Environment.NewLine;
                                    _weapon_r = Strings.reliability + ": " + ((WeaponItem)data[x, y].item).weaponReliability.ToString() + System.Environment.NewLine;
                                }

                                if (data[x, y].item.type == Item.ItemType.Armor || data[x, y].item.type == Item.ItemType.Helmet)
                                {
                                    _armor = Strings.armor + ": " + ((Armor)data[x, y].item).armorStrength.ToString() + System.Environment.NewLine;
                                    _armor_r = Strings.reliability + ": " + ((Armor)data[x, y].item).armorReliability.ToString() + System.Environment.NewLine;
                                }

                                if (drag == null)
                                {
                                    string item_label_name = data[x, y].item.item_name, item_label_desc = data[x, y].item.item_description;
                                    if (PlayerPrefs.GetInt("Language", 0) == 0)
                                    {
                                        item_label_name = data[x, y].item.item_name_en;
                                        item_label_desc = data[x, y].item.item_description_en;
                                    }

                                    string itemdesc = item_label_name + System.Environment.NewLine + System.Environment.NewLine + item_label_desc + System.Environment.NewLine + System.Environment.NewLine +_count + _damage + _armor + _armor_r + _weapon_r;
                                    float itemh = style.CalcHeight(new GUIContent(itemdesc), 200);
                                    // Backpack tooltips flip left when the cursor is right of the
                                    // screen centre, and sit 20 below the cursor or, in the lower
                                    // half of the screen, above it. Items with a wear bar shift up
                                    // a further 65.
                                    float tx = ms.x + 10;
                                    if (ms.x > Screen.width / 2)
                                        tx = ms.x - 200 + 10;
                                    float ty = ms.y + 20;
                                    if (Input.mousePosition.y < Screen.height / 2)
                                        ty = ms.y - itemh - 10;
                                    if (data[x, y].item.type == Item.ItemType.Armor || data[x, y].item.type == Item.ItemType.Helmet || data[x, y].item.type == Item.ItemType.Weapon)
                                        if (Input.mousePosition.y < Screen.height / 2)
                                            ty -= 65;
                                    GUI.Box(new Rect(tx - tPos.x, ty + tPos.y + 50, 200, itemh), itemdesc);
                                    if (data[x, y].item.type == Item.ItemType.Armor || data[x, y].item.type == Item.ItemType.Helmet || data[x, y].item.type == Item.ItemType.Weapon)
                                    {
                                        GUIStyle _style = new GUIStyle(guiSkin.box);
                                        _style.alignment = TextAnchor.UpperCenter;
                                        _style.contentOffset = new Vector2(0, _style.contentOffset.y);
                                        GUI.Box(new Rect(tx - tPos.x, ty + tPos.y + 50 + itemh, 200, 64), Strings.deprecation, _style);
                                        HUD hud = GetComponent<HUD>();
                                        float p = hud.healthBar.width * hud.hudScale * data[x, y].item.item_health / data[x, y].item.item_max_health;
                                        if (p < 4) p = 4;
                                        float sc = 0.5f;
                                        GUI.DrawTexture(new Rect(tx + 17 - tPos.x, ty + tPos.y + 50 + itemh + 32, hud.healthBar.width * sc, hud.healthBar.height * sc), hud.healthBar);
                                        GUI.DrawTexture(new Rect(tx + 17 + 2 - tPos.x, ty + tPos.y + 50 + itemh + 32 + 2, p - 4, hud.healthBar.height * sc - 4), hud.healthIndicator);
                                    }
                                }

                                // A press lifts the item and empties its footprint, the same way
                                // as for storage.
                                if (Input.GetMouseButtonDown(0))
                                {
                                    drag = data[x, y];
                                    for (int i = drag.friendly.y; i < drag.friendly.y + drag.item.h; i++)
                                    {
                                        for (int j = drag.friendly.x; j < drag.friendly.x + drag.item.w; j++)
                                        {
                                            data[j, i] = null;
                                        }
                                    }
                                }
                                // Middle click drops an item whose canDrop is set, freeing its
                                // squares through dropItem(Item).
                                if (Input.GetMouseButtonDown(2) && data[x, y].item.canDrop)
                                {
                                    dropItem(data[x, y].item);
                                }
                                if (Input.GetMouseButtonDown(1))
                                {
                                    // Right click uses the item through useItem(x, y).
                                    useItem(x,y);
                                }

                            }

                        }
                    }
                }

                // The help button and health bar appear only in the equipment view.
                if(storage == null)
                {
                    GUIStyle _style = new GUIStyle(guiSkin.button);
                    _style.fontSize = 28;

                    if (GUI.Button(new Rect(inv_w + 48, 12, 52, 52),"?",_style))
                    {
                        GetComponent<InventoryHelp>().EnableHelp();
                    }

                    GetComponent<HUD>().drawHealthBar(Vector2.zero,height);
                }


                // Tooltip for a hovered equipment or quick slot, positioned from the backpack
                // cursor ms like the grid tooltips. It has no count line for ammo.
                if (draw_cell != null)
                {
                    string _damage = string.Empty;
                    string _armor = string.Empty;
                    string _weapon_r = string.Empty;
                    string _armor_r = string.Empty;

                    if (draw_cell.item.type == Item.ItemType.Weapon)
                    {
                        _damage = Strings.damage + ": " + ((WeaponItem)draw_cell.item).weaponDamage.ToString() + System.Environment.NewLine;
                        _weapon_r = Strings.reliability + ": " + ((WeaponItem)draw_cell.item).weaponReliability.ToString() + System.Environment.NewLine;
                    }

                    if (draw_cell.item.type == Item.ItemType.Armor || draw_cell.item.type == Item.ItemType.Helmet)
                    {
                        _armor = Strings.armor + ": " + ((Armor)draw_cell.item).armorStrength.ToString() + System.Environment.NewLine;
                        _armor_r = Strings.reliability + ": " + ((Armor)draw_cell.item).armorReliability.ToString() + System.Environment.NewLine;
                    }

                    string item_label_name = draw_cell.item.item_name, item_label_desc = draw_cell.item.item_description;
                    if (PlayerPrefs.GetInt("Language", 0) == 0)
                    {
                        item_label_name = draw_cell.item.item_name_en;
                        item_label_desc = draw_cell.item.item_description_en;
                    }


                    string itemdesc = item_label_name + System.Environment.NewLine + System.Environment.NewLine + item_label_desc + System.Environment.NewLine + System.Environment.NewLine + _damage + _armor + _armor_r + _weapon_r;
                    float itemh = style.CalcHeight(new GUIContent(itemdesc), 200);
                    float tx = ms.x + 10;
                    if (ms.x > Screen.width / 2)
                        tx = ms.x - 200 + 10;
                    float ty = ms.y + 20;
                    if (Input.mousePosition.y < Screen.height / 2)
                        ty = ms.y - itemh - 10;
                    if (draw_cell.item.type == Item.ItemType.Armor || draw_cell.item.type == Item.ItemType.Helmet || draw_cell.item.type == Item.ItemType.Weapon)
                        if (Input.mousePosition.y < Screen.height / 2)
                            ty -= 65;


                    GUI.Box(new Rect(tx - tPos.x, ty + tPos.y + 50, 200, itemh), itemdesc);
                    if (draw_cell.item.type == Item.ItemType.Armor || draw_cell.item.type == Item.ItemType.Helmet || draw_cell.item.type == Item.ItemType.Weapon)
                    {
                        GUIStyle _style = new GUIStyle(guiSkin.box);
                        _style.alignment = TextAnchor.UpperCenter;
                        _style.contentOffset = new Vector2(0, _style.contentOffset.y);
                        GUI.Box(new Rect(tx - tPos.x, ty + tPos.y + 50 + itemh, 200, 64), Strings.deprecation, _style);
                        HUD hud = GetComponent<HUD>();
                        float p = hud.healthBar.width * hud.hudScale * draw_cell.item.item_health / draw_cell.item.item_max_health;
                        if (p < 4) p = 4;
                        float sc = 0.5f;
                        GUI.DrawTexture(new Rect(tx + 17 - tPos.x, ty + tPos.y + 50 + itemh + 32, hud.healthBar.width * sc, hud.healthBar.height * sc), hud.healthBar);
                        GUI.DrawTexture(new Rect(tx + 17 + 2 - tPos.x, ty + tPos.y + 50 + itemh + 32 + 2, p - 4, hud.healthBar.height * sc - 4), hud.healthIndicator);
                    }


                }
                // Cleared on every pass, so a slot must be hovered again on the next pass to keep
                // its tooltip.
                draw_cell = null;
            }

            // From here on, rects are in screen coordinates.
            GUI.EndGroup();

            // The dragged item's image follows the cursor, sized like its footprint in backpack
            // squares minus margins. Near the right or bottom edge it moves to the other side of
            // the cursor. For example, a 2-wide item with 60.5-pixel squares is 113 pixels wide,
            // so past x = Screen.width - 113 it is drawn about 129 pixels to the left of the
            // cursor.
            if (opened && drag != null)
            {
                float w = ((inv_w + 2) / w_count);
                float gh = w;

                float x_screen = Input.mousePosition.x;
                if (x_screen > Screen.width - (w * drag.item.w - item_margin * 2))
                {
                    x_screen = Input.mousePosition.x - w * drag.item.w - item_margin * 2;
                }


                // Screen y counts down from the top here because the image is drawn outside the
                // group.
                float y_screen = Screen.height - Input.mousePosition.y;
                if (y_screen >Screen.height - (gh * drag.item.h - item_margin * 2))
                {
                    y_screen = Screen.height - Input.mousePosition.y - gh * drag.item.h - item_margin * 2;
                }

                Rect mouse_r = new Rect(x_screen, y_screen, w * drag.item.w - item_margin * 2, gh * drag.item.h - item_margin * 2);
                GUI.DrawTexture(mouse_r, drag.item.image, ScaleMode.ScaleToFit);
            }

            // Hotbar shown while the panel is closed and PlayerController.showHelp is off: four
            // 48-pixel cells starting at x 250, 70 pixels above the bottom edge, each showing its
            // quick-slot item or its number label.
            if (opened == false && GetComponent<PlayerController>().showHelp==false)
            {
                Rect quick1_r = new Rect(250, Screen.height - 15 - 55, 48, 48);
                Rect quick2_r = new Rect(298, Screen.height - 15 - 55, 48, 48);
                Rect quick3_r = new Rect(346, Screen.height - 15 - 55, 48, 48);
                Rect quick4_r = new Rect(394, Screen.height - 15 - 55, 48, 48);

                GUI.DrawTexture(quick1_r, cell);
                GUI.DrawTexture(quick2_r, cell);
                GUI.DrawTexture(quick3_r, cell);
                GUI.DrawTexture(quick4_r, cell);

                if (quick1 != null && quick1.item!=null)
                    GUI.DrawTexture(quick1_r, quick1.item.image, ScaleMode.ScaleToFit);
                else
                    GUI.DrawTexture(quick1_r, one_t, ScaleMode.ScaleToFit);

                if (quick2 != null && quick2.item != null)
                    GUI.DrawTexture(quick2_r, quick2.item.image, ScaleMode.ScaleToFit);
                else
                    GUI.DrawTexture(quick2_r, two_t, ScaleMode.ScaleToFit);

                if (quick3 != null && quick3.item != null)
                    GUI.DrawTexture(quick3_r, quick3.item.image, ScaleMode.ScaleToFit);
                else
                    GUI.DrawTexture(quick3_r, three_t, ScaleMode.ScaleToFit);

                if (quick4 != null && quick4.item != null)
                    GUI.DrawTexture(quick4_r, quick4.item.image, ScaleMode.ScaleToFit);
                else
                    GUI.DrawTexture(quick4_r, four_t, ScaleMode.ScaleToFit);
            }

        }
    }

    /// <summary>
    /// Uses the backpack item at square (i, j). A Usable item is activated, and if activation
    /// reports success its GameObject is destroyed and its whole footprint freed. An Other item is
    /// activated and stays, and any other type is ignored.
    /// </summary>
    public void useItem(int i,int j)
    {
        if (data[i, j].item.type == Item.ItemType.Usable)
        {
            if (enableItem(data[i, j].item, true))
            {
                // Unity's Destroy takes effect at the end of the frame, so c.item is still
                // readable in the loop below.
                Destroy(data[i, j].item.gameObject);

                Cell c = data[i, j];
                // The footprint is cleared from the anchor reached through friendly, so
                // right-clicking any square of the item frees all of it.
                for (int _i = c.friendly.y; _i < c.friendly.y + c.item.h; _i++)
                {
                    for (int _j = c.friendly.x; _j < c.friendly.x + c.item.w; _j++)
                    {
                        data[_j, _i] = null;
                    }
                }
            }
        }
        else
        {
            if (data[i, j].item.type == Item.ItemType.Other)
            {
                enableItem(data[i, j].item, true);
            }
        }
    }

    /// <summary>
    /// Item-based variant used by the quick slots. Only Usable items are handled, and nothing is
    /// cleared from the grid because quick-slot items are not in it. The caller must drop its own
    /// reference afterwards, as Update does.
    /// </summary>
    public void useItem(Item item)
    {
        if(item.type==Item.ItemType.Usable)
        {
            if(enableItem(item,true))
            {
                Destroy(item.gameObject);
            }
        }
    }
}
