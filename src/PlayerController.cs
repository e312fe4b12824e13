/*
 * Holds the player's survival stats, interaction with the world and on-screen overlays. It
 * persists across scene loads. FixedUpdate ticks timers, hunger, health regeneration and stamina
 * recovery, and Update clamps the stats. Update also casts a ray from the screen centre each frame
 * to find doors and other Action objects, items or storage under the crosshair, sets the flags
 * OnGUI reads to draw icons and messages, and handles the F1 help and the Escape pause menu.
 * applyDamage is called by zombies, reduces health through worn armour, wears the armour down and
 * runs the death sequence once.
 */
using UnityEngine;
using System;
using UnityStandardAssets.CrossPlatformInput;

public class PlayerController : MonoBehaviour
{	
    [HideInInspector]
    public bool draw;
    
    /// <summary>
    /// Both counters are in FixedUpdate steps. A running task countdown hides the hint text.
    /// </summary>
    private int task_counter;
    private int hint_counter;
    
    private RaycastHit ray;
    public LayerMask mask;
    
    public GUISkin skin;
    
    /// <summary>
    /// Mouse sensitivities cached in Start, so DisablePlayer can zero them and EnablePlayer can
    /// restore them.
    /// </summary>
    private float xsens = 3.0f, ysens = 3.0f;
    
    public float hp = 100.0f, maxHp = 100.0f;
    public float kills = 0;
    
    public float energy = 100.0f, maxEnergy = 100.0f;
    public float fulness = 100.0f, maxFulness = 100.0f;
    public float takeDistance = 1.0f;
    
    public AudioClip hitSound;
    public AudioClip deathSound;
    
    public Texture blood;
    
    public Texture useButton;
    public Texture lockedButton;
    public Texture lockedKeyButton;

    /// <summary>
    /// Set from outside. Each worn piece lowers damage in proportion to its strength and remaining
    /// item_health.
    /// </summary>
    [HideInInspector]
    public Armor armorItem;
    [HideInInspector]
    public Armor helmetItem;

    private Vector2 pos = Vector2.zero;
    string useMessage = string.Empty;
    
    [HideInInspector]
    public string _task = "Нет заданий";
    
    /// <summary>
    /// Assigning a task starts a 250-step countdown, and hints are hidden while it runs.
    /// </summary>
    [HideInInspector]
    public string task {
        get {
            return _task;
        }

        set {
            _task = value;
            showTask(250);
        }
    }
    
    [HideInInspector]
    public string hint = string.Empty;
    /// <summary>
    /// Alpha of the full-screen blood overlay. It rises by 0.5 per hit, capped at 0.5, and fades by
    /// 0.01 per fixed step, so 50 steps after a hit it is gone.
    /// </summary>
    private float _dmg;
    
    private string lk_msg = string.Empty;
    private bool drawLocked;
    
    private bool drawLockedKey;

    [HideInInspector]
    public bool showHelp;
    public Texture2D helpEng;
    public Texture2D helpRus;

    void Awake() {
        // Keeps the player object and its stats alive when a new scene loads.
        DontDestroyOnLoad(this.gameObject);
    }

    void Start ()
    {
        /*Getting information about sensitivity*/
    	xsens = GetComponent<FirstPersonController>().m_MouseLook.XSensitivity;
    	ysens = GetComponent<FirstPersonController>().m_MouseLook.YSensitivity;

        AudioListener.pause = false;
        EnablePlayer();
        // The "Continue" flag is cleared before loading, so a saved game is loaded only once per
        // request.
        if(PlayerPrefs.GetInt("Continue", 0) == 1) {
            PlayerPrefs.SetInt("Continue", 0);
            GameObject.FindGameObjectWithTag("Player").GetComponent<GameBase>().LoadGame();

        }
        ShowHint(Strings.help, 200);
    }
    
    void FixedUpdate() {
        if(task_counter > 0) {
            task_counter--;
        }
        
        if(hint_counter > 0) {
            hint_counter--;
        }
        
        if(_dmg > 0) {
            _dmg -= 0.01f;
        }
        
        // Hunger drains 0.005 per step, so a full 100 lasts 20000 steps, 400 s at the default 0.02
        // s step. Below max health the player regains fulness/10000 per step, 0.01 at full
        // fulness, and nothing when starving.
        if(fulness > 0.0f) {
            fulness -= 0.005f;
        } else {
            fulness = 0.0f;
        }
        
        if(hp > 0 && hp < maxHp) {
            hp += fulness/10000f;
        }
        
        // Stamina is recovered here and spent by FirstPersonController's run. It regains 0.15 per
        // step while the controller is disabled or the player stands still, and 0.025 while moving
        // slower than 7 without Shift held. Running gives nothing.
        if(!GetComponent<FirstPersonController>().enabled) {
            if(energy < maxEnergy) {
                energy += 0.15f;
            } else {
                energy = maxEnergy;
            }
        } else {
            if(GetComponent<FirstPersonController>().speed < 7.0f && GetComponent<FirstPersonController>().speed > 0) {
                if(!Input.GetKey(KeyCode.LeftShift)) {
                    if(energy < maxEnergy) {
                        energy += 0.025f;
                    } else {
                        energy = maxEnergy;
                    }
                }
            } else if(GetComponent<FirstPersonController>().speed == 0) {
                if(energy < maxEnergy) {
                    energy += 0.15f;
                } else {
                    energy = maxEnergy;
                }
            }
        }
    }
    
    void Update ()
    {
        
        // Clamps every stat into its range once per frame, after the fixed-step changes.
        if(hp > maxHp) {
            hp = maxHp;
        }
        
        if(energy > maxEnergy) {
            energy = maxEnergy;
        }

        if(fulness > maxFulness) {
            fulness = maxFulness;
        }
        
        if(hp < 0) {
            hp = 0;
        }

        if(fulness < 0) {
            fulness = 0;
        }


        // Help can only be opened while no pause menu, inventory or inventory help is showing and
        // the game is not paused, and it closes as soon as F1 is released.
        if(!GetComponent<PauseMenu>().enabled && !GetComponent<Inventory>().opened && !GetComponent<InventoryHelp>().enabled && Time.timeScale > 0) {
            if(Input.GetKeyDown(KeyCode.F1)) {
                showHelp = true;
            }
        } else {
            showHelp = false;
        }

        if(Input.GetKeyUp(KeyCode.F1)) {
            showHelp = false;
        }

        RaycastHit hit = new RaycastHit();
        Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width/2, Screen.height/2, 0));
        // The interaction flags are cleared every frame, so icons and messages only show while the
        // ray still hits something.
        draw = false;
        drawLocked = false;
        drawLockedKey = false;
        lk_msg = string.Empty;

        // The ray goes from the screen centre and only reaches takeDistance on the layers in mask.
        // The checks run in order Action, Item, Storage, so an object with an Action is never
        // treated as an item or storage.
        if (Physics.Raycast(ray, out hit, takeDistance, mask))
        {
            if(hit.transform.gameObject.GetComponent<Action>() != null) { //Taking action from any object
                useMessage = string.Empty;
                draw = true;
                // A locked, closed door shows the key icon if it opens with a key and the plain
                // locked icon if not, plus its lockedMessage below.
                if(hit.transform.gameObject.GetComponent<lab_door>() != null) {
                    if(hit.transform.gameObject.GetComponent<lab_door>().locked) {
                        if(!hit.transform.gameObject.GetComponent<lab_door>().opened) {
                            if(hit.transform.gameObject.GetComponent<lab_door>().unlockByKey) {
                                drawLockedKey = true;
                            } else {
                                drawLocked = true;
                            }
                            lk_msg = hit.transform.gameObject.GetComponent<lab_door>().lockedMessage;
                        }
                    } else {
                        drawLocked = false;
                    }
                }
                
                if(CrossPlatformInputManager.GetButtonDown("Use")) {
                    hit.transform.gameObject.GetComponent<Action>().onTrigger();
                }
            } else if(hit.collider.gameObject.GetComponent<Item>() != null) {
                useMessage = string.Empty;
                if(hit.collider.gameObject.GetComponent<Item>().forInventory) {
                    draw = true;
                    pos = hit.point;
                }
                
                if(CrossPlatformInputManager.GetButtonDown("Use") && hit.collider.gameObject.GetComponent<Item>().forInventory) { //Picking the item
                    // The item is deactivated, not destroyed, after a successful pickup. A full
                    // inventory leaves it in the world and shows a hint.
                    if(GetComponent<Inventory>().addItem(hit.collider.gameObject.GetComponent<Item>(), -1, -1)) {
                        AudioSource.PlayClipAtPoint(GetComponent<Inventory>().pickup_sound, transform.position);
                        deactivateItem(hit.collider.gameObject);
                    } else {
                        ShowHint(Strings.inventoryFull, 150);
                    }
                }
                
                // Items not meant for the inventory take effect and are destroyed as soon as the
                // crosshair touches them, without pressing Use.
                if(!hit.collider.gameObject.GetComponent<Item>().forInventory) {
                    hit.collider.gameObject.GetComponent<Item>().activate(true);
                    Destroy(hit.collider.gameObject);
                }
            } else if(hit.collider.gameObject.GetComponent<Storage>() != null) {
                if(!GetComponent<Inventory>().opened) { //Opening the storage
                    draw = true;
                    pos = hit.point;
                    // The empty-storage message only appears while the PlayerDiary time is zero or
                    // less.
                    if(GetComponent<PlayerDiary>().time <= 0) {
                        if(hit.collider.gameObject.GetComponent<Storage>().getAllItems().Length == 0) {
                            useMessage = Strings.storageEmpty;
                        } else {
                            useMessage = string.Empty;
                        }
                    } else {
                        useMessage = string.Empty;
                    }

                    if(CrossPlatformInputManager.GetButtonDown("Use")) {
                        // With a weapon model out, the storage only opens while the weapon can be
                        // changed and its model is not animating. Without a weapon or model it
                        // opens at once.
                        if(GetComponent<weapon_controller>().currentWeapon != null) {
                            if(GetComponent<weapon_controller>().currentModel != null) {
                                if(GetComponent<weapon_controller>().canChange && !GetComponent<weapon_controller>().currentModel.GetComponent<Animation>().isPlaying && !GetComponent<Inventory>().opened) {
                                    hit.collider.gameObject.GetComponent<Storage>().RemoveHightlight();
                                    GetComponent<Inventory>().storage = hit.collider.gameObject.GetComponent<Storage>();
                                    GetComponent<Inventory>().open();
                                }
                            } else {
                                hit.collider.gameObject.GetComponent<Storage>().RemoveHightlight();
                                GetComponent<Inventory>().storage = hit.collider.gameObject.GetComponent<Storage>();
                                GetComponent<Inventory>().open();
                            }
                        } else {
                            hit.collider.gameObject.GetComponent<Storage>().RemoveHightlight();
                            GetComponent<Inventory>().storage = hit.collider.gameObject.GetComponent<Storage>();
                            GetComponent<Inventory>().open();
                        }
                    }
                } else {
                    // With the inventory already open, pressing Use on a storage closes it, but
                    // only when a storage is attached.
                    if(CrossPlatformInputManager.GetButtonDown("Use") && GetComponent<Inventory>().storage != null) {
                        GetComponent<Inventory>().close();
                    }
                }
            } else {
				useMessage = string.Empty;
				draw = false;
			}
        }
        
        // Escape closes the inventory first. Otherwise it toggles the pause menu, but cannot close
        // the game-over or loading screens.
        if(Input.GetKeyDown(KeyCode.Escape)) { //Open pause menu or continue the gaming
            if(!GetComponent<Inventory>().opened) {
                if(GetComponent<PauseMenu>().enabled) {
                    if(GetComponent<PauseMenu>().type != PauseMenu.PauseMenuType.GameOverScreen 
                                    && GetComponent<PauseMenu>().type != PauseMenu.PauseMenuType.LoadingScreen) {
                        GetComponent<PauseMenu>().Hide();
                    }
                } else {
                    GetComponent<PauseMenu>().Show(PauseMenu.PauseMenuType.PauseScreen);
                }
            } else {
                GetComponent<Inventory>().close();
            }
        }
        
    }

    /// <summary>
    /// Each armour piece adds strength times item_health/100, and the damage is divided by the
    /// total. A total below 1 counts as 1, so without armour the full damage applies and worn armour
    /// never adds to it.
    /// Example: armour strength 2 at 50 health gives 1, a helmet of strength 1 at 100 health gives
    /// 1, so 10 damage removes 5 hp.
    /// </summary>
    public void applyDamage(int dmg) {
        float armorDamage = 0.0f, helmetDamage = 0.0f;
        
        if(armorItem != null) {
            armorDamage = armorItem.armorStrength * armorItem.item_health / 100f;
        }
        
        if(helmetItem != null) {
            helmetDamage = helmetItem.armorStrength * helmetItem.item_health / 100f;
        }
        
        float totalArmor = armorDamage + helmetDamage;
        
        if(totalArmor < 1) {
            totalArmor = 1.0f;
        }

        GetComponent<PlayerController>().hp -= dmg / totalArmor;
        _dmg += 0.5f;
        if(_dmg > 0.5f) {
            _dmg = 0.5f;
        }
        
        if(armorItem != null) {
            // dmg/2 is integer division. Example: dmg 10 gives a random wear of 1 to 5, divided by
            // reliability/2, so reliability 4 wears the piece by 0.5 to 2.5.
            float armorHealth = UnityEngine.Random.Range(1.0f, dmg/2) / (armorItem.armorReliability/2f);
            armorItem.item_health -= armorHealth;
            if(armorItem.item_health < 0) {
                armorItem.item_health = 0;
            }
        }
        
        if(helmetItem != null) {
            float helmetHealth = UnityEngine.Random.Range(1.0f, dmg/2) / (helmetItem.armorReliability/2f);
            helmetItem.item_health -= helmetHealth;
            
            if(helmetItem.item_health < 0) {
                helmetItem.item_health = 0;
            }
        }
        
        if(GetComponent<PlayerController>().hp > 0) {
            AudioSource.PlayClipAtPoint(hitSound, transform.position);
        } else if(Camera.main.gameObject.GetComponent<Rigidbody>() == null){ //player is died
            hp = 0;
            if(GetComponent<weapon_controller>().currentWeapon != null) {
                GetComponent<weapon_controller>().currentWeapon.enabled = false;
            }
            Destroy(GetComponent<weapon_controller>().currentModel);
            
            Rigidbody r = Camera.main.gameObject.AddComponent<Rigidbody>();
            r.drag = 2;
            r.angularDrag = 2;
            Camera.main.gameObject.AddComponent<BoxCollider>();

            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;

            GetComponent<FirstPersonController>().enabled = false;
            GetComponent<weapon_controller>().enabled = false;
            GetComponent<Inventory>().enabled = false;
            GetComponent<HUD>().enabled = false;
            GetComponent<PlayerDiary>().enabled = false;
            
            AudioSource.PlayClipAtPoint(deathSound, transform.position);
            
            // Invoke calls by name, so renaming GameOver breaks the delayed screen.
            Invoke("GameOver", 3.0f);
        }
    }

    void GameOver() {
        GetComponent<PauseMenu>().Show(PauseMenu.PauseMenuType.GameOverScreen);
    }
    
    void OnGUI() {
        GUI.skin = skin;
        GUI.color = Color.white;
        // Nothing is drawn while time is stopped, so the pause and game-over screens are not
        // covered.
        if(Time.timeScale > 0) {
            if(draw) {
                if(drawLocked) {
                    GUI.DrawTexture(new Rect(Screen.width/2 - (lockedButton.width / 2), Screen.height/2 - (lockedButton.height / 2), lockedButton.width, lockedButton.height), lockedButton);
                } else if(drawLockedKey) {
                    GUI.DrawTexture(new Rect(Screen.width/2 - (lockedKeyButton.width / 2), Screen.height/2 - (lockedKeyButton.height / 2), lockedKeyButton.width, lockedKeyButton.height), lockedKeyButton);
                } else {
                    GUI.DrawTexture(new Rect(Screen.width/2 - (useButton.width/2), Screen.height/2 - (useButton.height/2), useButton.width, useButton.height), useButton);
                }
                
                if(!string.IsNullOrEmpty(useMessage)) {
                    GUIStyle st = new GUIStyle(skin.label);
                    st.fontSize = 15;
                    st.alignment = TextAnchor.MiddleCenter;
                    // The message is centred in a 240 by 50 box above the use icon.
                    GUI.Label(new Rect(Screen.width/2 - 120, Screen.height/2 - useButton.height - 55, 240, 50), useMessage, st);
                }
                
            }
            
            // Hints are hidden while a task countdown runs, the inventory is open or help is
            // shown. Hint and lock messages are drawn twice, first dark and offset by one pixel,
            // as a shadow.
            if(hint_counter > 0 && !GetComponent<Inventory>().opened && task_counter <= 0 && !showHelp) {
                GUI.color = new Color(0.1f, 0.1f, 0.1f, 1.0f);
                GUI.Label(new Rect(Screen.width/2 - 150 + 1, 251, 300, 120), hint);
                GUI.color = Color.white;
                GUI.Label(new Rect(Screen.width/2 - 150, 250, 300, 120), hint);
            }
            
            
            if(!string.IsNullOrEmpty(lk_msg)) {
                GUI.color = new Color(0.1f, 0.1f, 0.1f, 1.0f);
                GUI.Label(new Rect(Screen.width/2 - 150 + 1, 451, 300, 120), lk_msg);
                GUI.color = Color.white;
                GUI.Label(new Rect(Screen.width/2 - 150, 450, 300, 120), lk_msg);
            }
            
            // Keeps the blood overlay at its maximum once the player is dead.
            if(hp <= 0.0f) {
                _dmg = 0.5f;
            }
            
            if(showHelp) {
                GUI.color = new Color(1, 1, 1, 0.5f);
                GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), GetComponent<PauseMenu>().black);
                // Language 0 in PlayerPrefs selects the English help image, and any other value
                // the Russian one.
                if(PlayerPrefs.GetInt("Language", 0) == 0) {
                    GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), helpEng, ScaleMode.ScaleToFit);
                } else {
                    GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), helpRus, ScaleMode.ScaleToFit);
                }
            }

            GUI.color = new Color(1.0f, 1.0f, 1.0f, _dmg);
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blood, ScaleMode.StretchToFill);
            
        }
    }
    
    /// <summary>
    /// Walking into an object named "Dummy" clears the current hint. Destroying it makes this
    /// happen only once.
    /// </summary>
    void OnTriggerEnter(Collider c) {
        if(c.name == "Dummy") {
            ShowHint(string.Empty, 200);
            Destroy(c.gameObject);
        }
    }
    
    private void showTask(int time) {
        task_counter = time;
    }
    
    public void ShowHint(string _hint, int time) {
        hint = _hint;
        hint_counter = time;
    }
    
    public void EnablePlayer() {
        GetComponent<FirstPersonController>().m_MouseLook.XSensitivity = xsens;
        GetComponent<FirstPersonController>().m_MouseLook.YSensitivity = ysens;
    }
    
    public void DisablePlayer() {
        GetComponent<FirstPersonController>().m_MouseLook.XSensitivity = 0.0f;
        GetComponent<FirstPersonController>().m_MouseLook.YSensitivity = 0.0f;
    }

    public void deactivateItem(GameObject item) {
        item.gameObject.SetActive(false);
    }
}
