/*
 * Drives the player's weapons: the inspector-configured Weapon entries are cycled with key E or
 * the scroll wheel, and switchWeapon swaps the shown model and plays its "Ready" animation. Update
 * reads input each frame and fires by weapon type through Fire, which casts rays from screen
 * centre (or throws a grenade after a delay), damages zombies by body-part tag and wears down the
 * item's health. FixedUpdate recounts ammo from the Inventory, advances the fire-rate timer,
 * finishes reloads once animations stop and starts an automatic reload when the clip is empty. Two
 * flags are shared between these paths: canChange is false during reloads and blocks both firing
 * and switching, while prepare is true during the draw animation and blocks firing. OnGUI draws
 * the ammo counter, the crosshair and a broken-weapon notice.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Looks up PauseMenu, InventoryHelp, Inventory and PlayerController with GetComponent on its own
/// GameObject, so those components are expected to sit beside it.
/// </summary>
public class weapon_controller : MonoBehaviour {
	/// <summary>
	/// The type chooses the firing branch in Update: rifle fires while the button is held, the
	/// others once per press, and knife and grenade take their own paths in Fire.
	/// </summary>
	public enum weaponType { pistol, rifle, knife, sniper, shotgun, grenade };
	[System.Serializable]
	public class Weapon  {
		[HideInInspector] public WeaponItem itemAsoc;
		[HideInInspector] public grenade grenadeAsoc;
		public string name;
		public bool enabled;
		public GameObject model;
		public GameObject muzzle;
		public Transform position;
		public Transform parent;
		public bool current = false;
		public weaponType type;
		public AudioClip fireSound;
		public AudioClip reloadSound;
		public AudioClip readySound;
		/// <summary>
		/// Threshold for _fireRate, which grows by 0.1 every FixedUpdate and is reset to 0 on each
		/// shot; a fireRate of 0.5 therefore allows a shot roughly every five physics steps.
		/// </summary>
		public float fireRate = 0.0f;
		/// <summary>
		/// Rounds currently loaded, out of maxClipSize. clips is overwritten every FixedUpdate with
		/// the total of matching Ammo in the inventory, so values written to it elsewhere do not
		/// persist.
		/// </summary>
		public int clipSize;
		public int maxClipSize;
		/// <summary>
		/// Number of rays Fire casts per shot; it also divides the push given to rigidbodies that
		/// are hit.
		/// </summary>
		public int bulletsPerShot = 1;
		public int clips;
		public int maxClips;
		/// <summary>
		/// Spread in screen pixels: each ray's x and y are offset by a random value in plus or
		/// minus fireRadius around the screen centre.
		/// </summary>
		public float fireRadius = 0.0f;
		[HideInInspector] public float _fireRate = 0.0f;
		/// <summary>
		/// Rounds still to load. It is set to maxClipSize minus clipSize when a reload starts,
		/// capped to clips by reloadWeapon, and counted down one shell at a time for shotguns.
		/// </summary>
		[HideInInspector] public int need = 0;
		[HideInInspector] public bool reloading = false;
		public GameObject bulletMark;
		public Item.AmmoType ammoType;
	}
	public GUISkin skin;
	public Texture clipsRound;
	public Texture crosshair;
	public GameObject bloodEffect;
	public GameObject dirtEffect;
	public LayerMask rayMask;
	public LayerMask itemsMask;
	public AudioClip itemPickup;
	public Weapon[] weapons;
	[HideInInspector] public GameObject currentModel;
	[HideInInspector] public Weapon currentWeapon;
	[HideInInspector] public bool canChange = true;

	public delegate void weaponTaken(Weapon wpn);
	public event weaponTaken WeaponTaken;

	Vector3 gunAngles = new Vector3();
	Vector3 gunAnglesTarget = Vector3.zero;
	Vector3 gunAngleVel = Vector3.zero;

	/// <summary>
	/// Set by switchWeapon and cleared in FixedUpdate once the model's animation stops, so a weapon
	/// cannot fire while it is being drawn.
	/// </summary>
	bool prepare = false;
	/// <summary>
	/// Position of currentWeapon in weapons; cycling searches forward or backward from here.
	/// </summary>
	int weaponIndex = 0;

	/// <summary>
	/// Leaves the cursor free while the pause menu or help screen is enabled, so clicking Fire over
	/// those screens does not capture it.
	/// </summary>
	public void lockCursor () {
		if (!GetComponent<PauseMenu> ().enabled && !GetComponent<InventoryHelp> ().enabled) {
			Cursor.lockState = CursorLockMode.Locked;
			Cursor.visible = false;
		}
	}
	public void unlockCursor () {
		Cursor.lockState = CursorLockMode.None;
		Cursor.visible = true;
	}

	/// <summary>
	/// currentWeapon is cleared first so that switchWeapon treats the weapon flagged current as a
	/// new weapon. If that weapon is not enabled, switchWeapon does nothing and the player starts
	/// empty-handed.
	/// </summary>
	public void Awake () {
		lockCursor ();
		currentWeapon = null;
		currentModel = null;
		if (currentWeapon == null) {
			foreach (Weapon wpn in weapons) {
				if (wpn.current) {
					switchWeapon(wpn);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Countdown for the broken-weapon notice. Firing with item_health at 0 sets it to 10, and it
	/// loses 0.1 per FixedUpdate, so the notice shows for about 100 physics steps.
	/// </summary>
	float weapon_damaged = 0;

	void FixedUpdate() {
			if (weapon_damaged > 0)
				weapon_damaged -= 0.1f;
			if (currentWeapon != null) {
			Item[] items = null;
			if (GetComponent<Inventory>() != null) {
				items = GetComponent<Inventory>().findItem(Item.ItemType.Ammo);
			}
			// Sums every Ammo stack whose ammoType matches; stacks of 12 and 8 give clips = 20.
			int ammoCount = 0;
			for (int i = 0; i < items.Length; i++) {
				if (((Ammo)items [i]).ammoType == currentWeapon.ammoType) {
					ammoCount += ((Ammo)items[i]).size;
				}
			}
			currentWeapon.clips = ammoCount;
			if (currentWeapon ._fireRate <= currentWeapon.fireRate)
				currentWeapon._fireRate += 0.1f;
			// A reload only advances once the current animation has stopped, so each step waits
			// for the previous clip to finish.
			if (currentWeapon.reloading) {
				if (!currentModel.GetComponent<Animation> ().isPlaying) {
					if (currentWeapon.clips > 0) {
						// Every type except shotgun and grenade loads all of need in one step.
						// For example, clipSize 3 and need 9 give clipSize 12, and updateAmmo
						// then removes 9 rounds from the inventory.
						if (currentWeapon.type != weaponType.shotgun && currentWeapon.type != weaponType.grenade) {
							canChange = true;
							currentWeapon.clipSize += currentWeapon.need;
							currentWeapon.clips -= currentWeapon.need;
							updateAmmo ();
							currentWeapon.reloading = false;
						} else if (currentWeapon.need > 0) {
							if (currentWeapon.type != weaponType.grenade)
							currentModel.GetComponent<Animation> ().CrossFade ("ClipIn");
							currentWeapon.clipSize++;
							currentWeapon.clips--;
							currentWeapon.need--;
							updateAmmo ();
							AudioSource tsource = currentWeapon.position.gameObject.GetComponent<AudioSource>();
							tsource.clip = currentWeapon.reloadSound;
							tsource.Play();
						}
						else if (!currentModel.GetComponent<Animation>().isPlaying){
							currentModel.GetComponent<Animation>().CrossFade("Ready");
							currentWeapon.reloading = false;
							AudioSource tsource = currentWeapon.position.gameObject.GetComponent<AudioSource>();
							tsource.clip = currentWeapon.readySound;
							tsource.Play();
					}
				} else 	if (currentWeapon.type == weaponType.shotgun || currentWeapon.type == weaponType.grenade) {
						if (currentWeapon.reloading) {
							currentModel.GetComponent<Animation>().CrossFade("Ready");
							currentWeapon.reloading = false;
							AudioSource tsource = currentWeapon.position.gameObject.GetComponent<AudioSource>();
							tsource.clip = currentWeapon.readySound;
							tsource.Play();
						}
						
					} else {
						currentWeapon.need = 0;
							currentWeapon.reloading = false;
							canChange = true;
					}
				}
			} else {
				// Shotgun and grenade reload branches never set canChange, so it is restored here
				// once the model is idle.
				if (currentWeapon.type == weaponType.shotgun || currentWeapon.type == weaponType.grenade) {
				if (!currentModel.GetComponent<Animation>().isPlaying)
				canChange=true;
				}
			}

			// Grenade used up: with nothing loaded, none in the inventory and the throw animation
			// finished, the grenade item in either Inventory weapon slot is destroyed, that slot
			// is cleared, the entry is disabled and the next enabled weapon is drawn.
			if (currentWeapon.type == weaponType.grenade && currentWeapon.clips == 0 && currentWeapon.clipSize == 0 && !currentModel.GetComponent<Animation>().isPlaying) {
				if (GetComponent<Inventory>().weapon != null)
				if (GetComponent<Inventory>().weapon.item is grenade) {
					GetComponent<Inventory>().destroyItem(GetComponent<Inventory>().weapon.item);
					GetComponent<Inventory>().weapon = null;
				}
				if (GetComponent<Inventory>().weapon2 != null)
				if (GetComponent<Inventory>().weapon2.item is grenade) {
					GetComponent<Inventory>().destroyItem(GetComponent<Inventory>().weapon2.item);
					GetComponent<Inventory>().weapon2 = null;
				}
				currentWeapon.enabled = false;
				switchToAvailableWeapon();
			}
		}
		if (prepare)
		if (currentWeapon != null)
		if (currentModel != null)
		if (!currentModel.GetComponent<Animation>().isPlaying)
		prepare = false;
		// Automatic reload when the clip is empty and the model is idle. If there is no ammo,
		// reloadWeapon restores canChange at once, so this check repeats every step until ammo
		// appears.
		if (currentWeapon != null)
		if (currentModel != null)
		if (currentWeapon.clipSize == 0)
		if (!currentModel.GetComponent<Animation>().isPlaying)
		if (canChange) {
			canChange = false;
			currentWeapon.need = currentWeapon.maxClipSize - currentWeapon.clipSize;
			reloadWeapon ();
		}
	}
	/// <summary>
	/// Expects the caller to have set need and cleared canChange. need is capped to the available
	/// ammo: need 10 with clips 4 becomes 4. The reloading flag hands the rest over to FixedUpdate.
	/// </summary>
	public void reloadWeapon () {
		if (currentWeapon.clips > 0) {
			if (currentWeapon.clips < currentWeapon.need) {
				currentWeapon.need = currentWeapon.clips;
			}
			if (currentWeapon.type != weaponType.shotgun && currentWeapon.type != weaponType.grenade) {
				// "Reload" plays when rounds remain in the clip, and "ReloadEmpty" plays when it
				// is empty. Shotgun and grenade skip this step, because their shells are loaded
				// one at a time in FixedUpdate.
				if (currentWeapon.clipSize > 0)
					currentModel.GetComponent<Animation> ().CrossFade ("Reload");
				else
					currentModel.GetComponent<Animation> ().CrossFade ("ReloadEmpty");
			}
			AudioSource source = currentWeapon.position.gameObject.GetComponent<AudioSource>();
			if (currentWeapon.type != weaponType.shotgun && currentWeapon.type != weaponType.grenade)
			if (source.clip != currentWeapon.reloadSound){
				source.clip = currentWeapon.reloadSound;
			if (!source.isPlaying)
			source.Play();
			}
			currentWeapon.reloading = true;
		} else {
			canChange = true;
		}
	}
	/// <summary>
	/// Takes rounds from matching Ammo stacks in inventory order: need rounds, or one for shotgun
	/// or grenade. A stack holding fewer pays what it holds and is destroyed, and the rest comes
	/// from the next. For example, need 10 with stacks of 4 then 15 destroys the 4 and leaves the
	/// second at 9.
	/// </summary>
	void updateAmmo () {
		Item[] items = null;
		if (GetComponent<Inventory>() != null) {
			items = GetComponent<Inventory>().findItem(Item.ItemType.Ammo);
		}
		int take = currentWeapon.need;
		if (currentWeapon.type == weaponType.shotgun || currentWeapon.type == weaponType.grenade)
			take = 1;
		for (int i = 0; i < items.Length; i++) {
			if (((Ammo)items [i]).ammoType == currentWeapon.ammoType) {
				if (((Ammo)items[i]).size >= take) {
					((Ammo)items[i]).size -= take;
					if (((Ammo)items[i]).size <= 0) {
						GetComponent<Inventory>().destroyItem(items[i]);
					}
					break;
				} else {
					take -= ((Ammo)items[i]).size;
					GetComponent<Inventory>().destroyItem(items[i]);
				}
				
			}
		}
	}

	/// <summary>
	/// noWeaponEnabled ends false as soon as any entry is enabled. The search then starts after
	/// weaponIndex, wraps past the end and draws the first enabled entry. If that is the current
	/// weapon, switchWeapon ignores it. With nothing enabled, or the inventory open,
	/// switchWeapon(-1) puts the weapon away.
	/// </summary>
	public void switchToAvailableWeapon () {
		bool noWeaponEnabled = true;
		foreach (Weapon wpn in weapons) {
			if (wpn.enabled) {
				noWeaponEnabled = false;break;
			}
		}

		if (!noWeaponEnabled && !GetComponent<Inventory>().opened) {
			try {
				int i = weaponIndex + 1;
				if (i > weapons.Length - 1) {
					i = 0;
				}
				while (!weapons[i].enabled) {
					i++;
					if (i > weapons.Length - 1) {
						i = 0;
					}
				}
				switchWeapon(weapons[i]);
			} catch {
			}
		} else {
			switchWeapon(-1);
		}
	}

	void Update () {
		bool noWeaponEnabled = true;
		foreach (Weapon wpn in weapons) {
			if (wpn.enabled) {
				noWeaponEnabled = false;break;
			}
		}
		// Cycling is only possible with some weapon enabled and the inventory and help closed. E
		// and scrolling down move forward, scrolling up moves backward, and both wrap at the ends
		// of weapons.
		if (!noWeaponEnabled && !GetComponent<Inventory>().opened && !GetComponent<InventoryHelp> ().enabled) {
			if (Input.GetKeyDown(KeyCode.E)) {
				try {
					int i = weaponIndex + 1;
					if (i > weapons.Length - 1) {
						i = 0;
					}
					while (!weapons[i].enabled) {
						i++;
						if (i > weapons.Length - 1) {
							i = 0;
						}
					}
					switchWeapon(weapons[i]);
				} catch {
				}
			}
			if (Input.GetAxis("Mouse ScrollWheel") > 0) {
				try {
					int i = weaponIndex - 1;
					if (i < 0) {
						i = weapons.Length - 1;
					}
					while (!weapons[i].enabled) {
						i--;
						if (i < 0) {
							i = weapons.Length - 1;
						}
					}
					switchWeapon(weapons[i]);
				} catch {
				}
			}
			if (Input.GetAxis("Mouse ScrollWheel") < 0) {
				try {
					int i = weaponIndex + 1;
					if (i > weapons.Length - 1) {
						i = 0;
					}
					while (!weapons[i].enabled) {
						i++;
						if (i > weapons.Length - 1) {
							i = 0;
						}
					}
					switchWeapon(weapons[i]);
				} catch {
				}
			}
		}
		// Clicking Fire outside the inventory captures the cursor again, subject to lockCursor's
		// own checks.
		if (Input.GetButtonDown("Fire") && !GetComponent<Inventory>().opened) lockCursor ();
		// Without the aimed weapon in hand, the view and the weapon camera come back.
		if ((currentWeapon == null || currentWeapon.type != weaponType.sniper) && Camera.main.fieldOfView < 60.0f) {
			Camera.main.fieldOfView = 60.0f;
			GameObject.FindGameObjectWithTag ("WeaponCamera").GetComponent<Camera> ().enabled = true;
		}
		if (currentWeapon != null) {
			// A time scale of 0 stops reloading and firing, so a paused game ignores these
			// buttons.
			if (Time.timeScale > 0) {
				// A manual reload only starts when the clip is not full; need becomes the number
				// of missing rounds.
				if (Input.GetButtonDown ("Reload") && canChange) {
					if (currentWeapon.clipSize < currentWeapon.maxClipSize) {
						canChange = false;
						currentWeapon.need = currentWeapon.maxClipSize - currentWeapon.clipSize;
						reloadWeapon ();
					}
				}

				// A pistol shot needs item health, canChange, no draw in progress, a closed
				// inventory, a ready fire-rate timer and a loaded round. The muzzle flash is
				// parented to the model's "Muzzle" child so that it follows the gun.
				if (currentWeapon.type == weaponType.pistol) {
					if (Input.GetButtonDown ("Fire")) {
					
						if (currentWeapon.itemAsoc.item_health > 0) {
							if (canChange && !prepare && !GetComponent<Inventory>().opened && currentWeapon._fireRate >= currentWeapon.fireRate && currentWeapon.clipSize > 0) {
								currentModel.GetComponent<Animation> ().Stop ();
								currentModel.GetComponent<Animation> ().Play ("Fire");
								Fire ();
								Transform fmuz = currentModel.transform.FindChild ("Muzzle");
								GameObject muz = (GameObject)Instantiate (currentWeapon.muzzle, fmuz.position, fmuz.rotation);
								muz.transform.localScale = fmuz.localScale;
								muz.transform.parent = fmuz;
								currentWeapon.clipSize -= 1;
								currentWeapon._fireRate = 0;
								AudioSource source = currentWeapon.position.gameObject.GetComponent<AudioSource> ();
								source.clip = currentWeapon.fireSound;
								source.Play ();
							}
						} else {
							weapon_damaged = 10.0f;
						}
					}
				} else if (currentWeapon.type == weaponType.grenade) {
					if (Input.GetButtonDown("Fire")) {
						if (canChange && !prepare && !GetComponent<Inventory>().opened && currentWeapon.clipSize > 0) {
							currentModel.GetComponent<Animation>().Stop();
							currentModel.GetComponent<Animation>().Play("Fire");
							Fire();
							currentWeapon.clipSize--;
							AudioSource source = currentWeapon.position.gameObject.GetComponent<AudioSource>();
							source.clip = currentWeapon.fireSound;
							source.Play();
						}
					}
				} else if (currentWeapon.type == weaponType.sniper) {
					if (Input.GetButtonDown ("Fire")) {
						
						if (currentWeapon.itemAsoc.item_health > 0) {
							if (canChange && !prepare && !GetComponent<Inventory>().opened && currentWeapon._fireRate >= currentWeapon.fireRate && currentWeapon.clipSize > 0) {
								currentModel.GetComponent<Animation> ().Stop ();
								currentModel.GetComponent<Animation> ().Play ("Fire");
								Fire ();
								Transform fmuz = currentModel.transform.FindChild ("Muzzle");
								GameObject muz = (GameObject)Instantiate (currentWeapon.muzzle, fmuz.position, fmuz.rotation);
								muz.transform.localScale = fmuz.localScale;
								muz.transform.parent = fmuz;
								currentWeapon.clipSize -= 1;
								currentWeapon._fireRate = 0;
								AudioSource source = currentWeapon.position.gameObject.GetComponent<AudioSource> ();
								source.clip = currentWeapon.fireSound;
								source.Play ();
							}
						} else {
							weapon_damaged = 10.0f;
						}
					}
					if (canChange && !prepare) {
						if (Input.GetButton ("Aim")) {
							Camera.main.fieldOfView = Mathf.Lerp (Camera.main.fieldOfView, 15.0f, 0.5f);
							if (GameObject.FindGameObjectWithTag ("WeaponCamera").GetComponent<Camera> ().enabled == true) {
								GameObject.FindGameObjectWithTag ("WeaponCamera").GetComponent<Camera> ().enabled = false;
							}
						} else {
							if (GameObject.FindGameObjectWithTag ("WeaponCamera").GetComponent<Camera> ().enabled == false) {
								GameObject.FindGameObjectWithTag ("WeaponCamera").GetComponent<Camera> ().enabled = true;
							}
							Camera.main.fieldOfView = Mathf.Lerp (Camera.main.fieldOfView, 60.0f, 0.5f);
						}
					} else {
						if (GameObject.FindGameObjectWithTag ("WeaponCamera").GetComponent<Camera> ().enabled == false) {
							GameObject.FindGameObjectWithTag ("WeaponCamera").GetComponent<Camera> ().enabled = true;
						}
						Camera.main.fieldOfView = Mathf.Lerp (Camera.main.fieldOfView, 60.0f, 0.5f);
					}
				} else if (currentWeapon.type == weaponType.rifle) {
					if (Input.GetButton ("Fire")) {
					
						if (currentWeapon.itemAsoc.item_health > 0) {
							if (canChange && !prepare && !GetComponent<Inventory>().opened && currentWeapon._fireRate >= currentWeapon.fireRate && currentWeapon.clipSize > 0) {
								currentModel.GetComponent<Animation> ().Stop ();
								currentModel.GetComponent<Animation> ().Play ("Fire");
								Fire ();
								Transform fmuz = currentModel.transform.FindChild ("Muzzle");
								GameObject muz = (GameObject)Instantiate (currentWeapon.muzzle, fmuz.position, fmuz.rotation);
								muz.transform.localScale = fmuz.localScale;
								muz.transform.parent = fmuz;
								currentWeapon.clipSize -= 1;
								currentWeapon._fireRate = 0;
								AudioSource source = currentWeapon.position.gameObject.GetComponent<AudioSource> ();
								source.clip = currentWeapon.fireSound;
								source.Play ();
							}
						} else {
							weapon_damaged = 10.0f;
						}
					}
				} else if (currentWeapon.type == weaponType.shotgun) {
					// Pressing Fire during a shotgun reload zeroes need, so the next FixedUpdate
					// step plays Ready instead of loading another shell. The shot itself still
					// waits, because canChange stays false until the reload ends.
					if (Input.GetButtonDown ("Fire")) {
						if (currentWeapon.reloading)
							currentWeapon.need = 0;
						if (currentWeapon.itemAsoc.item_health > 0) {
							if (canChange && !prepare && !GetComponent<Inventory>().opened && currentWeapon._fireRate >= currentWeapon.fireRate && currentWeapon.clipSize > 0) {
								currentModel.GetComponent<Animation> ().Stop ();
								currentModel.GetComponent<Animation> ().Play ("Fire");
								Fire ();
								Transform fmuz = currentModel.transform.FindChild ("Muzzle");
								GameObject muz = (GameObject)Instantiate (currentWeapon.muzzle, fmuz.position, fmuz.rotation);
								muz.transform.localScale = fmuz.localScale;
								muz.transform.parent = fmuz;
								currentWeapon.clipSize -= 1;
								currentWeapon._fireRate = 0;
								AudioSource source = currentWeapon.position.gameObject.GetComponent<AudioSource> ();
								source.clip = currentWeapon.fireSound;
								source.Play ();
							}
						} else {
							weapon_damaged = 10.0f;
						}
					}
				} else if (currentWeapon.type == weaponType.knife) {
					// The knife requires clipSize above 0 but never lowers it. If the model has a
					// "Fire2" clip, Random.Range(0, 2) picks between the two swing animations.
					if (Input.GetButtonDown ("Fire")) {
						if (currentWeapon.itemAsoc.item_health > 0) {
							if (canChange && !prepare && !GetComponent<Inventory>().opened && currentWeapon._fireRate >= currentWeapon.fireRate && currentWeapon.clipSize > 0) {
								currentModel.GetComponent<Animation>().Stop();
								if (currentModel.GetComponent<Animation>().GetClip("Fire2") != null) {
									int r = Random.Range (0, 2);
									if (r == 1)
										currentModel.GetComponent<Animation> ().Play ("Fire");
									else
										currentModel.GetComponent<Animation> ().Play ("Fire2");
								} else {
									currentModel.GetComponent<Animation> ().Play ("Fire");
								}
								Fire ();
								currentWeapon._fireRate = 0;
								AudioSource source = currentWeapon.position.gameObject.GetComponent<AudioSource> ();
								source.clip = currentWeapon.fireSound;
								source.Play ();
							}
						} else {
							weapon_damaged = 10.0f;
						}
					}
				
				}
			}
		}
	}

	/// <summary>
	/// Compares by reference and returns -1 when the weapon is not in weapons.
	/// </summary>
	public int getWeapon (Weapon w) {
		for (int i = 0; i < weapons.Length; i++) {
			if (weapons[i] == w)
				return i;
		}
		return -1;
	}
	/// <summary>
	/// Any index outside the array, including -1, puts the weapon away.
	/// </summary>
	public void switchWeapon (int wpn) {
		if (wpn > -1 && wpn < weapons.Length) {
			switchWeapon(weapons[wpn]);
		} else {
			switchWeapon(null);
		}
	}
	/// <summary>
	/// Does nothing while canChange is false. The current weapon and disabled weapons are ignored,
	/// and so is any other weapon while the current model still animates.
	/// Passing null destroys the model and clears currentWeapon but leaves weaponIndex, so cycling
	/// resumes from the same place.
	/// </summary>
	public void switchWeapon (Weapon wpn) {
		bool check = false;
		if (currentModel != null) {
			if (!currentModel.GetComponent<Animation> ().isPlaying)
				check = true;
		} else {
			check = true;
		}
		if (canChange) {
			if (wpn != null && wpn != currentWeapon && wpn.enabled == true && check) {
				//новая пушка
				if (currentModel != null) {
					Destroy(currentModel.gameObject);
				}
				// The new model is spawned at the slot's position transform and parented to its
				// parent transform, so it moves with the view.
				GameObject m = (GameObject)Instantiate(wpn.model, wpn.position.position, wpn.position.rotation);
				m.transform.parent = wpn.parent;
				foreach (Weapon tw in weapons) {
					if (tw.current) {
						tw.current = false;
					}
				}
				for (int i = 0; i < weapons.Length; i++) {
					if (weapons[i] == wpn) {
						weaponIndex = i;
						break;
					}
				}
				currentModel = m;
				currentWeapon = wpn;
				wpn.current = true;
				prepare = true;
				// The knife is drawn silently; other weapons play readySound through the slot's
				// AudioSource.
				if (currentWeapon.type != weaponType.knife) {
					currentWeapon.position.GetComponent<AudioSource>().clip = currentWeapon.readySound;
					currentWeapon.position.GetComponent<AudioSource>().Play();
				}
				currentModel.GetComponent<Animation>().Play("Ready");
			} else {
				if (wpn == null) {
					if (currentModel != null) {
						Destroy(currentModel.gameObject);
					}                    
					currentWeapon = null;
				}
			}
		}
	}

	/// <summary>
	/// Invoked 1.5 seconds after a grenade's Fire. It aims through a point 200 pixels above screen
	/// centre, spawns the muzzle prefab at the model child "Goal   1" and pushes its Rigidbody
	/// along the ray with a force of 700.
	/// </summary>
	void Throw () {
		Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width/2, Screen.height/2 + 200, 0));
		Vector3 fmuz = currentModel.transform.FindChild ("Goal   1").position;
		GameObject muz = (GameObject)Instantiate (currentWeapon.muzzle, fmuz, Quaternion.identity);
		muz.GetComponent<Rigidbody>().AddForce(ray.direction * 700);
	}

	/// <summary>
	/// Grenades only schedule Throw. Every other weapon needs item_health above 0, otherwise the
	/// broken notice is shown.
	/// </summary>
	void Fire () {
		if (currentWeapon.type == weaponType.grenade) {
			Invoke("Throw", 1.5f);
		} else {
		if (currentWeapon.itemAsoc.item_health > 0) {
			if (currentWeapon.type != weaponType.knife) {
				// Wear per shot is a random 0.1 to 1.0 divided by half of weaponReliability;
				// reliability 10 costs 0.02 to 0.2 health per shot. It is clamped at 0.
				float damageSize = Random.Range(0.1f, 1.0f);
				currentWeapon.itemAsoc.item_health -= damageSize / (currentWeapon.itemAsoc.weaponReliability / 2.0f);
				if (currentWeapon.itemAsoc.item_health < 0) currentWeapon.itemAsoc.item_health = 0;
			}
			if (currentWeapon.type != weaponType.knife) {
				for (int shot = 0; shot < currentWeapon.bulletsPerShot; shot++) {
					RaycastHit hit;
					Ray ray = Camera.main.ScreenPointToRay (new Vector3 (Screen.width / 2 + Random.Range (-currentWeapon.fireRadius, currentWeapon.fireRadius), Screen.height / 2 + Random.Range (-currentWeapon.fireRadius, currentWeapon.fireRadius), 0));
					int rayDistance = 100;
					// Each ray reaches 100 units against rayMask. Damage depends on the tag of the
					// collider hit and is applied to the ZombieController or zombie_controller on its
					// root.
					if (Physics.Raycast (ray, out hit, rayDistance, rayMask)) {
						ZombieController zombieController = hit.collider.transform.root.gameObject.GetComponent<ZombieController> ();
						zombie_controller zombie = hit.collider.transform.root.gameObject.GetComponent<zombie_controller> ();
						switch (hit.collider.tag) {
						case "zm_head":
							GameObject headBlood;
							if (zombieController != null) {
								// The cast to int happens before the multiply or divide. A
								// weaponDamage of 20.7 gives 100 for the head, 20 for the body, 5
								// for a hand and 10 for a leg.
								zombieController.applyDamage ((int)currentWeapon.itemAsoc.weaponDamage*5); 
							}
							if (zombie != null) {
								zombie.applyDamage ((int)currentWeapon.itemAsoc.weaponDamage*5);
							}
							headBlood = (GameObject)(Instantiate (bloodEffect, hit.point, Quaternion.LookRotation (hit.normal))); 
							headBlood.transform.up = hit.normal;
							break;
						case "zm_body":
							GameObject bodyBlood;
							if (zombieController != null) {
								zombieController.applyDamage ((int)currentWeapon.itemAsoc.weaponDamage); 
							}
							if (zombie != null) {
								zombie.applyDamage ((int)currentWeapon.itemAsoc.weaponDamage);
							}
							bodyBlood = (GameObject)(Instantiate (bloodEffect, hit.point, Quaternion.LookRotation (hit.normal))); 
							bodyBlood.transform.up = hit.normal;
							break;
						case "zm_hand":
							GameObject handBlood;
							if (zombieController != null) {
								zombieController.applyDamage ((int)currentWeapon.itemAsoc.weaponDamage / 4); 
							}
							if (zombie != null) {
								zombie.applyDamage ((int)currentWeapon.itemAsoc.weaponDamage / 4);
							}
							handBlood = (GameObject)(Instantiate (bloodEffect, hit.point, Quaternion.LookRotation (hit.normal))); 
							handBlood.transform.up = hit.normal;
							break;
						case "zm_leg":
							GameObject legBlood;
							if (zombieController != null) {
								zombieController.applyDamage ((int)currentWeapon.itemAsoc.weaponDamage / 2);
							}
							if (zombie != null) {
								zombie.applyDamage ((int)currentWeapon.itemAsoc.weaponDamage / 2);
							}
							legBlood = (GameObject)(Instantiate (bloodEffect, hit.point, Quaternion.LookRotation (hit.normal))); 
							legBlood.transform.up = hit.normal;
							break;
						// Any other surface gets a dirt effect and a bullet mark unless it is
						// tagged nomarks. The mark is parented to the hit transform so that it
						// moves with it.
						default:
							if (hit.collider.tag != "nomarks") {
								if (dirtEffect != null) {
									Instantiate (dirtEffect, hit.point, Quaternion.LookRotation (hit.normal));
								}
								if (currentWeapon.bulletMark != null) {
									GameObject mark;
									mark = (GameObject)(Instantiate (currentWeapon.bulletMark, hit.point, Quaternion.LookRotation (hit.normal)));
									mark.transform.parent = hit.transform;
								}
							}
							break;
						}
						Rigidbody ri = hit.collider.gameObject.GetComponent<Rigidbody> ();
						Vector3 vec = -hit.normal;
						if (ri != null) {
							// The push uses integer division: damage 20 with 8 pellets gives 2 ×
							// 85 = 170 per pellet, and fewer than 8 damage per pellet gives no
							// push at all.
							ri.AddForce (vec * (((int)currentWeapon.itemAsoc.weaponDamage / currentWeapon.bulletsPerShot) * 85));
						}
					}
				}
			} else {
				// The knife first casts a 1.8-unit ray. Hitting something whose root is not tagged
				// Zombie plays readySound as the impact sound and leaves marks.
				RaycastHit hit;
				Ray ray = Camera.main.ScreenPointToRay (new Vector3 (Screen.width / 2 + Random.Range (-currentWeapon.fireRadius, currentWeapon.fireRadius), Screen.height / 2 + Random.Range (-currentWeapon.fireRadius, currentWeapon.fireRadius), 0));
				float rayDistance = 1.80f;
				if (Physics.Raycast (ray, out hit, rayDistance, rayMask) && (hit.transform.root.tag != "Zombie")) {
					if (currentWeapon.readySound != null) {
						currentModel.GetComponent<AudioSource> ().clip = currentWeapon.readySound;
						currentModel.GetComponent<AudioSource> ().Play ();
					}
					if (hit.transform.root.tag != "nomarks") {
						if (dirtEffect != null) {
							Instantiate (dirtEffect, hit.point, Quaternion.LookRotation (hit.normal));
						}
						if (currentWeapon.bulletMark != null) {
							GameObject mark;
							mark = (GameObject)(Instantiate (currentWeapon.bulletMark, hit.point, Quaternion.LookRotation (hit.normal)));
							mark.transform.parent = hit.transform;
						}
					}
				} else {
					// Otherwise every collider of rayMask, triggers included, within 1 unit of the
					// model's "Muzzle" child is checked.
					Vector3 hitPoint = (GetChild (currentModel.transform, "Muzzle")).transform.position;
					Collider[] colls = Physics.OverlapSphere (hitPoint, 1.0f, rayMask, QueryTriggerInteraction.Collide);
					Collider collCurrent = null;
					GameObject goCurrent = null;
					foreach (Collider coll in colls) {
						// Only colliders whose root differs from the previous collider's root are
						// handled, so adjacent parts of one zombie count once. Non-adjacent parts
						// of the same zombie can still hit again.
						if (goCurrent != coll.transform.root.gameObject) {
							collCurrent = coll;
							goCurrent = collCurrent.transform.root.gameObject;
							hitPoint = coll.transform.position;
							if (coll.transform.root.gameObject.tag == "Zombie") {
								ZombieController zombieController = collCurrent.transform.root.gameObject.GetComponent<ZombieController> ();
								zombie_controller zombie = collCurrent.transform.root.gameObject.GetComponent<zombie_controller> ();
								// Each zombie part that hits wears the knife by the same formula
								// as a shot. The head takes 5 times the damage, and the other
								// tagged parts take full damage.
								float damageSize = Random.Range (0.1f, 1.0f);
								currentWeapon.itemAsoc.item_health -= damageSize / (currentWeapon.itemAsoc.weaponReliability / 2.0f);
								if (currentWeapon.itemAsoc.item_health < 0)
									currentWeapon.itemAsoc.item_health = 0;
								if (currentWeapon.reloadSound != null) {
									currentModel.GetComponent<AudioSource> ().clip = currentWeapon.reloadSound;
									currentModel.GetComponent<AudioSource> ().Play ();
								}
								switch (collCurrent.tag) {
								case "zm_head":
									if (zombieController != null) {
										zombieController.applyDamage ((int)currentWeapon.itemAsoc.weaponDamage * 5); 
									}
									if (zombie != null) {
										zombie.applyDamage ((int)currentWeapon.itemAsoc.weaponDamage * 5);
									}
									Instantiate (bloodEffect, hitPoint, Quaternion.identity);
									break;
								case "zm_body":
									if (zombieController != null) {
										zombieController.applyDamage ((int)currentWeapon.itemAsoc.weaponDamage); 
									}
									if (zombie != null) {
										zombie.applyDamage ((int)currentWeapon.itemAsoc.weaponDamage);
									}
									Instantiate (bloodEffect, hitPoint, Quaternion.identity);
									break;
								case "zm_hand":
									if (zombieController != null) {
										zombieController.applyDamage ((int)currentWeapon.itemAsoc.weaponDamage); 
									}
									if (zombie != null) {
										zombie.applyDamage ((int)currentWeapon.itemAsoc.weaponDamage);
									}
									Instantiate (bloodEffect, hitPoint, Quaternion.identity);
									break;
								case "zm_leg":
									if (zombieController != null) {
										zombieController.applyDamage ((int)currentWeapon.itemAsoc.weaponDamage);
									}
									if (zombie != null) {
										zombie.applyDamage ((int)currentWeapon.itemAsoc.weaponDamage);
									}
									Instantiate (bloodEffect, hitPoint, Quaternion.identity);
									break;
								}
								Rigidbody ri = collCurrent.gameObject.GetComponent<Rigidbody> ();
								Vector3 vec = transform.forward;
								// The push goes along the player's forward axis, using the same
								// integer division as the ray hits but scaled by 30.
								if (ri != null) {
									ri.AddForce (vec * (((int)currentWeapon.itemAsoc.weaponDamage / currentWeapon.bulletsPerShot) * 30));
								}
							}
						}
					}
				}

			}
		} else {
			weapon_damaged = 10.0f;
		}
		}
	}

	/// <summary>
	/// Depth-first search by name that checks each child before that child's descendants and
	/// returns the first match, or null. Unlike FindChild with a plain name, it searches every
	/// depth.
	/// </summary>
	public Transform GetChild (Transform chld, string name) {		
		for (int thisChildID = 0; thisChildID < chld.childCount; thisChildID++) {			
			if (chld.GetChild(thisChildID).gameObject.name == name) {
				return chld.GetChild (thisChildID);
			}
				Transform ret = GetChild(chld.GetChild(thisChildID), name);
				if (ret != null) {
					if(ret.name == name){
						return ret;
					}
				}				
		}
		return null;
	}

	void OnGUI () {
		// Nothing is drawn while the pause menu is enabled or the inventory is open.
		if (!GetComponent<PauseMenu>().enabled && !GetComponent<Inventory>().opened) {
			GUI.skin = skin;
			// The counter box is half the clipsRound texture's size, anchored 10 pixels from the
			// bottom-right corner.
			int a = clipsRound.width / 2;
			int b = clipsRound.height / 2;
			if (currentWeapon != null) {
				// Shows loaded rounds over inventory ammo, such as "7/24", or "-/-" for the knife
				// or when there is no model.
				if (currentModel != null && currentWeapon.type != weaponType.knife) {
					GUI.Box (new Rect (Screen.width - a - 10, Screen.height - b - 10, a, b), currentWeapon.clipSize + "/" + currentWeapon.clips);
				} else {
					GUI.Box (new Rect (Screen.width - a - 10, Screen.height - b - 10, a, b), "-/-");
				}
			} 
			if (!GetComponent<PlayerController>().draw && !GetComponent<Inventory>().opened) {
				GUI.DrawTexture (new Rect (Screen.width / 2 - (crosshair.width / 2), Screen.height / 2 - (crosshair.height / 2), crosshair.width, crosshair.height), crosshair);
			}
			// The broken notice spans the screen width 100 pixels above centre for as long as
			// weapon_damaged counts down.
			if (weapon_damaged > 0) {
				GUIStyle style = new GUIStyle ();
				style.alignment = TextAnchor.UpperCenter;
				style.normal.textColor = Color.white;
				GUI.Label (new Rect (0, Screen.height / 2 - 100, Screen.width, 40), Strings.weaponBroken, style);
			}
		}
	}
}
