/*
 * Moves the player between scenes and writes or reads one XML save file holding the inventory,
 * player stats, clip sizes and both diary lists. SaveGame and LoadGame both look up the object
 * tagged Player and its Inventory, PlayerController, weapon_controller and PlayerDiary components,
 * so a player must exist when either runs. SaveGame turns each inventory item into an ItemDummy
 * keyed by prefab name and records its slots. LoadGame reverses this by finding the prefab with
 * that name in items, instantiating it and putting it back into the matching slot. LoadLevel with
 * a string saves before leaving the scene; the int overload does not.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine.SceneManagement;

public class GameBase : MonoBehaviour {
	static MonoBehaviour self;

	/// <summary>
	/// Prefabs that LoadGame rebuilds saved items from; getItemObject matches them by name.
	/// </summary>
	public GameObject[] items;
	[System.Serializable]
	public class PlayerData{
		public float health;
		public float energy;
		public float fullness;
		public int level;

		public int w1;
		public int w2;
		public int w3;
		public int w4;
		public int w5;
		public int w6;
		public int w7;
		public int w8;
		public int w9;
		public int w10;
		public int w11;
	}
	[System.Serializable]
	public class ItemDummy{
		public string assetPath;
		public int count;
		public float deprecation;
		public bool inUse;
		public bool weapon1;
		public bool weapon2;
		public bool q1;
		public bool q2;
		public bool q3;
		public bool q4;
	}
	void Awake(){
		self = this;
	}
	void Start () {

	}
	
	void Update () {
	
	}

	static IEnumerator SetActive(Scene scene){
		int i = 0;
		while(i == 0){
			i++;
			yield return null;
		}
		SceneManager.SetActiveScene (scene);
	}

	/// <summary>
	/// Saves first, then destroys every active Item object in the current scene, then loads the
	/// named scene on its own.
	/// </summary>
	public static void LoadLevel(string name){
		// ФАТАЛЬНАЯ НЕИЗБЕЖНОСТЬ
		SaveGame();
		Item[] itemsInScene = FindObjectsOfType<Item> ();
		foreach (Item i in itemsInScene) {
			Destroy (i.gameObject);
		}
		SceneManager.LoadScene(name,LoadSceneMode.Single);
	}

	public static void LoadLevel(int buildIndex){
		Item[] itemsInScene = FindObjectsOfType<Item> ();
		foreach (Item i in itemsInScene) {
			Destroy (i.gameObject);
		}
		SceneManager.LoadScene (buildIndex, LoadSceneMode.Single);
	}

	/// <summary>
	/// The list is typed as object, so every element type stored in it must be listed here for XML
	/// serialization to write and read it. SaveGame and LoadGame both use this serializer.
	/// </summary>
	static XmlSerializer createSerializer(){
		return new XmlSerializer (typeof(List<System.Object>), new System.Type[] {
			typeof(List<ItemDummy>),
			typeof(PlayerData),
			typeof(PlayerDiary.DiaryCalendar[])
		});
	}

	/// <summary>
	/// Throws if no object tagged Player exists, because these lookups run outside the try.
	/// </summary>
	public static void SaveGame(){
		Inventory playerInv = GameObject.FindGameObjectWithTag("Player").GetComponent<Inventory>();
		PlayerController playerCtrl = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
		weapon_controller playerWeapons = GameObject.FindGameObjectWithTag("Player").GetComponent<weapon_controller>();
		// The save file lives in an Invention folder under the user's documents. The folder is
		// created if it is missing, and each save overwrites the file.
		string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "/Invention/savedata.sav";
		if(!Directory.Exists(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "/Invention/")){
			Directory.CreateDirectory(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "/Invention/");
		}

		List<ItemDummy> items = new List<ItemDummy>();
		
		List<Item> inventory = playerInv.getItems();
		foreach(Item i in inventory){
			// Items whose name contains Diary are not saved.
			if(i.self.name.IndexOf("Diary") == -1){
				string name = i.self.name;
				// The name is cut at the first bracket, so an instance named Medkit(Clone) is
				// saved as Medkit. Medkit (Clone) keeps a trailing space, which getItemObject
				// trims when matching.
				if(i.self.name.IndexOf("(") > -1){
					name = i.self.name.Substring(0,i.self.name.IndexOf("("));
				}
				ItemDummy itm = new ItemDummy();
				itm.assetPath = name;
				itm.deprecation = i.item_health;
				if(i.type == Item.ItemType.Ammo)
					itm.count = ((Ammo)i).size;
				if(playerInv.weapon != null && playerInv.weapon.item == i){
					itm.weapon1 = true;
				}
				if(playerInv.weapon2 != null && playerInv.weapon2.item == i){
					itm.weapon2 = true;
				}
				// An item bound to the current weapon, or to its grenade, counts as in use.
				if(playerWeapons.currentWeapon != null){
					if(playerWeapons.currentWeapon.itemAsoc == i){
						itm.inUse = true; // used firstly
					}
					if(playerWeapons.currentWeapon.grenadeAsoc == i){
						itm.inUse = true; // used firstly
					}
				}
				if (playerInv.helmet != null && playerInv.helmet.item == i) {
					itm.inUse = true;
				}
				if (playerInv.armor != null && playerInv.armor.item == i) {
					itm.inUse = true;
				}
				// Quick-slot items are also marked in use, because LoadGame restores q1 to q4 only
				// for in-use items.
				if (playerInv.quick1 != null && playerInv.quick1.item == i) {
					itm.inUse = true;
					itm.q1 = true;
				}
				if (playerInv.quick2 != null && playerInv.quick2.item == i) {
					itm.inUse = true;
					itm.q2 = true;
				}
				if (playerInv.quick3 != null && playerInv.quick3.item == i) {
					itm.inUse = true;
					itm.q3 = true;
				}
				if (playerInv.quick4 != null && playerInv.quick4.item == i) {
					itm.inUse = true;
					itm.q4 = true;
				}
				items.Add(itm);
			}
		}

		PlayerData dt = new PlayerData ();
		dt.health = playerCtrl.hp;
		dt.energy = playerCtrl.energy;
		dt.fullness = playerCtrl.fulness;
		dt.level = SceneManager.GetActiveScene ().buildIndex;

		// Needs at least 11 weapons; with fewer, this throws before anything is written.
		dt.w1 = playerWeapons.weapons [0].clipSize;
		dt.w2 = playerWeapons.weapons [1].clipSize;
		dt.w3 = playerWeapons.weapons [2].clipSize;
		dt.w4 = playerWeapons.weapons [3].clipSize;
		dt.w5 = playerWeapons.weapons [4].clipSize;
		dt.w6 = playerWeapons.weapons [5].clipSize;
		dt.w7 = playerWeapons.weapons [6].clipSize;
		dt.w8 = playerWeapons.weapons [7].clipSize;
		dt.w9 = playerWeapons.weapons [8].clipSize;
		dt.w10 = playerWeapons.weapons [9].clipSize;
		dt.w11 = playerWeapons.weapons [10].clipSize;

		// Element order is the file format: 0 items, 1 stats, 2 events, 3 tasks. LoadGame reads
		// the same indexes.
		List<System.Object> SaveList = new List<System.Object>();
		SaveList.Add(items);
		SaveList.Add(dt);
		SaveList.Add (playerCtrl.gameObject.GetComponent<PlayerDiary> ().events);
		SaveList.Add (playerCtrl.gameObject.GetComponent<PlayerDiary> ().tasks);
		// Every failure inside, including the rethrown serialization error, reaches the outer
		// catch and is only logged, so callers such as LoadLevel carry on.
		try{
		FileStream file = new FileStream (path, FileMode.Create, FileAccess.Write);
		XmlSerializer serializer = createSerializer();
		try
		{
			serializer.Serialize(file, SaveList);
		}
		catch (System.InvalidOperationException e) {
			print("Failed to serialize. Reason: " + e.Message);
			throw;
		}
		finally
		{
			file.Close();
		}

		}catch{
			print ("Saving error");
		}
	}

	/// <summary>
	/// A missing save file throws from the FileStream constructor, before the try. Deserialization
	/// errors are logged and rethrown.
	/// </summary>
	public void LoadGame(){
		string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "/Invention/savedata.sav";

		List<System.Object> SaveList = new List<System.Object>();

		FileStream file = new FileStream (path, FileMode.Open, FileAccess.Read);
		try {
			XmlSerializer serializer = createSerializer();
			SaveList = (List<System.Object>) serializer.Deserialize (file);
		} catch (System.InvalidOperationException e) {
			print ("Failed to deserialize. Reason: " + e.Message);
			throw;
		} finally {
			file.Close ();
		}
		if (SaveList != null) {
			List<ItemDummy> items = (List<ItemDummy>)SaveList [0];
			PlayerData dt = (PlayerData)SaveList [1];

			Inventory playerInv = GameObject.FindGameObjectWithTag ("Player").GetComponent<Inventory> ();
			PlayerController playerCtrl = GameObject.FindGameObjectWithTag ("Player").GetComponent<PlayerController> ();
			weapon_controller playerWeapons = GameObject.FindGameObjectWithTag ("Player").GetComponent<weapon_controller> ();

			// The diary lists are replaced wholesale with the saved arrays.
			playerCtrl.gameObject.GetComponent<PlayerDiary> ().events = (PlayerDiary.DiaryCalendar[])SaveList [2];
			playerCtrl.gameObject.GetComponent<PlayerDiary> ().tasks = (PlayerDiary.DiaryCalendar[])SaveList [3];

			foreach (ItemDummy dmy in items) {
				GameObject toLoad = getItemObject (dmy.assetPath);
				GameObject newObj = toLoad != null ? Instantiate (toLoad) as GameObject : null;
				if (newObj != null) {

					Item i = newObj.GetComponent<Item> ();
					i.item_health = dmy.deprecation;
					// Passing -1, -1 leaves the cell choice to Inventory; if the item is added,
					// the new object is passed to deactivateItem.
					if (playerInv.addItem (newObj.GetComponent<Item> (), -1,-1)) {
						GameObject.FindGameObjectWithTag ("Player").GetComponent<PlayerController> ().deactivateItem (newObj);
					}
					// For a saved weapon, clearCells takes the item out of its grid cell before it
					// goes into the weapon slot, and enableItem receives the saved inUse flag.
					if (dmy.weapon1) {
						playerInv.clearCells (i);
						playerInv.weapon = new Inventory.Cell ();
						playerInv.weapon.item = i;
						playerInv.enableItem (i,dmy.inUse);
					}
					if (dmy.weapon2) {
						playerInv.clearCells (i);
						playerInv.weapon2 = new Inventory.Cell ();
						playerInv.weapon2.item = i;
						playerInv.enableItem (i,dmy.inUse);
					}
					// Ammo only gets its count back. Other items go to the armor, helmet or quick
					// slots only when inUse was saved.
					if (i.type == Item.ItemType.Ammo) {
						((Ammo)i).size = dmy.count;
					} else {
						if (dmy.inUse) {
							if (i.type == Item.ItemType.Armor) {
								playerInv.clearCells (i);
								playerInv.armor = new Inventory.Cell ();
								playerInv.armor.item = i;
								playerInv.enableItem (i,true);
							} else if (i.type == Item.ItemType.Helmet) {
								playerInv.clearCells (i);
								playerInv.helmet = new Inventory.Cell ();
								playerInv.helmet.item = i;
								playerInv.enableItem (i,true);
							} else if (i.type == Item.ItemType.Usable) {
								// A Usable item fills every quick slot whose flag was saved.
								if(dmy.q1){
									playerInv.quick1 =  new Inventory.Cell ();
									playerInv.quick1.item = i;
									playerInv.clearCells (i);
								}
								if(dmy.q2){
									playerInv.quick2 =  new Inventory.Cell ();
									playerInv.quick2.item = i;
									playerInv.clearCells (i);
								}
								if(dmy.q3){
									playerInv.quick3 =  new Inventory.Cell ();
									playerInv.quick3.item = i;
									playerInv.clearCells (i);
								}
								if(dmy.q4){
									playerInv.quick4 =  new Inventory.Cell ();
									playerInv.quick4.item = i;
									playerInv.clearCells (i);
								}
							}
						}
					}
				}
			}
			// Stats and clip sizes are written after all items have been placed.
			playerCtrl.hp = dt.health;
			playerCtrl.energy = dt.energy;
			playerCtrl.fulness = dt.fullness;

			playerWeapons.weapons [0].clipSize = dt.w1;
			playerWeapons.weapons [1].clipSize = dt.w2;
			playerWeapons.weapons [2].clipSize = dt.w3;
			playerWeapons.weapons [3].clipSize = dt.w4;
			playerWeapons.weapons [4].clipSize = dt.w5;
			playerWeapons.weapons [5].clipSize = dt.w6;
			playerWeapons.weapons [6].clipSize = dt.w7;
			playerWeapons.weapons [7].clipSize = dt.w8;
			playerWeapons.weapons [8].clipSize = dt.w9;
			playerWeapons.weapons [9].clipSize = dt.w10;
			playerWeapons.weapons [10].clipSize = dt.w11;
		}
	}

	/// <summary>
	/// Returns the first prefab whose name matches, ignoring case and surrounding spaces, or null
	/// when none does.
	/// </summary>
	public GameObject getItemObject(string name){
		foreach (GameObject go in items) {
			if(go.name.Trim().ToLower() == name.Trim().ToLower()){
				return go;
			}
		}
		return null;
	}
}
