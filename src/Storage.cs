/*
 * Keeps a w_count by h_count grid in which each item covers w×h cells, and every covered cell
 * points back to the item's top-left anchor cell. Start builds the grid, creates each prefab,
 * places it and deactivates it through the player, and destroys copies that do not fit. If nothing
 * was placed, Start removes the highlighter. addItem places an item at a requested cell or at the
 * first free spot, and a trader pays for items that come from another owner. getAllItems and
 * removeItem both work through the anchor cells.
 */
using UnityEngine;

public class Storage : MonoBehaviour {
	public bool trader = false;
	public int money = 0;
	/// <summary>
	/// Indexed [x,y]; a null cell is free.
	/// </summary>
	[HideInInspector] public Inventory.Cell[,] data;
	[SerializeField] public GameObject[] items;
	/// <summary>
	/// Once true, the highlight is off and RemoveHightlight does nothing.
	/// </summary>
	private bool empty;
	public int w_count = 8;
	public int h_count = 4;

	void Awake () {
		gameObject.AddComponent<Hightlighter>();
		gameObject.GetComponent<Hightlighter>().maxBright = 0.2f;
		empty = false;
	}

	void Start() {
		data = new Inventory.Cell[w_count,h_count];
		foreach (GameObject obj in items) {
			GameObject o = Instantiate(obj);
			if (addItem(o.GetComponent<Item>(), -1, -1)) {
				GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>().deactivateItem(o);
			} else {
				Destroy(o);
			}
		}
		if (getAllItems().Length == 0) {
			empty = true;
			Destroy(this.GetComponent<Hightlighter>());
		}
	}
		
	void Update() {
	}

	public void RemoveHightlight() {
		if (!empty) {
			empty = true;
			GetComponent<Hightlighter>().Deactivate();
		}
	}

	/// <summary>
	/// Pass -1 for both coordinates to auto-place. Returns false if the item does not fit or a
	/// trader cannot afford it.
	/// </summary>
	public bool addItem(Item item, int target_x, int target_y) {
		int avail_x = -1;
		int avail_y = -1;

		// Scans row by row for the first top-left cell whose whole footprint is free. Example:
		// with (0,0) taken, a 2x1 item lands at (1,0).
		for (int y=0; y<h_count; y++) {
			if (avail_x >= 0 && avail_y >= 0) {
				break;
			}
			for (int x=0; x<w_count; x++) {
				if (this.data[x,y] == null) {
					bool isAvail = true;
					if (((x + item.w) <= w_count) && ((y + item.h) <= h_count)) {
						for (int iy=y; iy<y + item.h; iy++) {
							if (!isAvail) {
								break;
							}
							for (int ix=x; ix<x + item.w; ix++) {
								if (this.data[ix, iy] != null) {
									isAvail = false;
									break;
								}
							}
						}
						if (isAvail) {
							avail_x = x;
							avail_y = y;
							break;
						}
					}
				}
			}
		}

		// An explicit position ignores the scan result and must fit inside the grid on free cells.
		if (target_x > -1 && target_y > -1) {
			bool isSetSelection = ((target_x + item.w) <= w_count) && ((target_y + item.h) <= h_count);
			if (isSetSelection) {
				for (int iy=target_y; iy<target_y + item.h; iy++) {
					for (int ix=target_x; ix<target_x + item.w; ix++) {
						if (this.data[ix,iy] != null) {
							isSetSelection = false;
						}
					}
				}
			}
			if (isSetSelection) {
				if (item.owner != null) {
					// A trader takes an item from another owner only if it is for sale and
					// affordable. The trader's money then moves into the owner's Inventory.
					if (item.owner != this.gameObject && trader) {
						if (item.sales && money >= item.cost) {
							money -= item.cost;
							item.owner.GetComponent<Inventory>().money += item.cost;
							placeItem(item, target_x, target_y);
						} else {
							return false;
						}
					} else {
						placeItem(item, target_x, target_y);
					}
				} else {
					placeItem(item, target_x, target_y);
				}
				// Only the anchor cell is marked for drawing.
				this.data[target_x,target_y].draw = true;
				return true;
			} else {
				return false;
			}
		} else {
			if (avail_x >= 0 && avail_y >= 0) {
				if (item.owner != null) {
					if (item.owner != this.gameObject && trader) {
						if (item.sales && money >= item.cost) {
							money -= item.cost;
							item.owner.GetComponent<Inventory>().money += item.cost;
							placeItem(item, avail_x, avail_y);
						} else {
							return false;
						}
					} else {
						placeItem(item, avail_x, avail_y);
					}
				} else {
					placeItem(item, avail_x, avail_y);
				}
				this.data[avail_x,avail_y].draw = true;
				return true;
			} else {
				return false;
			}
		}
	}

	/// <summary>
	/// The first pass creates the anchor, so its friendly points to itself. Every later cell then
	/// points to that anchor.
	/// </summary>
	private void placeItem(Item item, int _x, int _y) {
		for (int iy=_y; iy<_y + item.h; iy++) {
			for (int ix=_x; ix<_x + item.w; ix++) {
				this.data[ix,iy] = new Inventory.Cell();
				this.data[ix,iy].item = item;
				this.data[ix,iy].friendly = this.data[_x,_y];
				this.data[ix,iy].x = ix;
				this.data[ix,iy].y = iy;
				this.data[ix,iy].item.owner = this.gameObject;
			}
		}
	}

	public Item[] getAllItems() {
		Item[] arr;
		int len = 0;
		for (int iy=0; iy<h_count; iy++) {
			for (int ix=0; ix<w_count; ix++) {
				// A cell that is its own friendly is an anchor, so each item is counted once
				// however many cells it covers.
				if (this.data[ix,iy] != null && this.data[ix,iy].friendly == this.data[ix,iy]) {
					len++;
				}
			}
		}
		// The first pass sized the array; the second pass fills it in the same order.
		arr = new Item[len];
		int k = 0;
		for (int iy=0; iy<h_count; iy++) {
			for (int ix=0; ix<w_count; ix++) {
				if (this.data[ix,iy] != null && this.data[ix,iy].friendly == this.data[ix,iy]) {
					arr[k] = this.data[ix,iy].item;
					k++;
				}
			}
		}
		return arr;
	}

	public void removeItem(Item item) {
		Inventory.Cell item_cell = null;

		for (int y=0; y<h_count; y++) {
			if (item_cell != null) {
				break;
			}
			for (int x=0; x<w_count; x++) {
				if (this.data[x,y] != null) {
					if (this.data[x,y].item == item) {
						item_cell = this.data[x,y];
						break;
					}
				}
			}
		}
		if (item_cell != null) {
			// Clears the footprint starting at the anchor, using the item's current w and h.
			for (int iy=item_cell.friendly.y; iy<item_cell.friendly.y + item_cell.item.h; iy++) {
				for (int ix=item_cell.friendly.x; ix<item_cell.friendly.x + item_cell.item.w; ix++) {
					this.data[ix,iy] = null;
				}
			}
		}
	}
}
