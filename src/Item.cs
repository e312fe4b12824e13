/*
 * Holds the data for a pickable item: names and descriptions in two languages, health, its size in
 * storage cells, price and trade flags. Start caches the PlayerController of the object tagged
 * Player. Take, Activate and Deactivate raise their events only when something has subscribed. The
 * virtual activate and deactivate methods are hooks for subclasses, and the base activate always
 * reports success. Storage sets owner to the storage's object when it places the item.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Hightlighter))]

public class Item : MonoBehaviour {
	public GameObject self = null;
	public string item_name = "Item";
	public string item_name_en = "Item";
	[Multiline]
	public string item_description = string.Empty;
	[Multiline]
	public string item_description_en = string.Empty;
	public float item_health = 100.0f;
	public float item_max_health = 100.0f;
	/// <summary>
	/// Width and height in grid cells that the item covers when placed in a Storage.
	/// </summary>
	public int w = 1;
	public int h = 1;
	/// <summary>
	/// Price a trader Storage pays the previous owner's Inventory when it takes the item in.
	/// </summary>
	public int cost = 0;
	public bool sales = true;
	public bool canDrop = true;
	public bool forInventory = true;
	public Texture2D image = null;

	public enum	ItemType
	{
		Weapon = 0,
		Helmet = 1,
		Armor = 2,
		Ammo = 3,
		Usable = 4,
		Other = 5
	}

	public enum AmmoType
	{
		a45mm = 0,
		a5_45mm = 1,
		a5_56mm = 2,
		a9_19mm = 3,
		a28mm = 4,
		grenade = 5
	}

	public ItemType type = ItemType.Other;
	[HideInInspector] public PlayerController player = null;
	[HideInInspector] public GameObject owner = null;

	public delegate void onTake();
	public event onTake OnTake;
	public delegate void onActivate();
	public event onTake OnActivate;
	public delegate void onDeactivate();
	public event onTake OnDeactivate;

	void Start() {
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
	}
	
	void Update() {
	}

	void OnGUI() {
	}

	public virtual bool activate(bool switching = true) {
		return true;
	}

	public virtual void deactivate() {
	}

	public void Take() {
		if (OnTake != null) OnTake();
	}

	public void Activate() {
		if (OnActivate != null) OnActivate();
	}

	public void Deactivate() {
		if (OnDeactivate != null) OnDeactivate();
	}
}
