/*
 * Handles health, death and door breaking for a zombie whose movement lives in zombie_move. Each
 * physics step, while the zombie is alive, sees the player, is moving and may break doors, it
 * scans Door-tagged objects. A closed door within attack distance becomes the target and is
 * damaged on a countdown; otherwise the target goes back to the player. applyDamage makes
 * zombie_move hunt without a range limit and wakes a zombie_enabler. At zero health it stops
 * movement and animation, releases the ragdoll, raises OnDeath, counts a kill and schedules the
 * object's removal.
 */
using UnityEngine;

using UnityStandardAssets.Utility;

public class zombie_controller : MonoBehaviour
{
    public delegate void onDeath();
    public event onDeath OnDeath;

	[HideInInspector] public GameObject leftHand;
    private GameObject leftHand2;
    private GameObject leftHand3;
	[HideInInspector] public GameObject rightHand;
    private GameObject rightHand2;
    private GameObject rightHand3;
	public Rigidbody headBody;
	private AudioSource sound;

    public int health = 100;
    public AudioClip death;
    public GameObject player;
    public AudioClip woodHit;
	public bool breakDoor = true;
    public float destroyTimeOut = 10;
    /// <summary>
    /// Door-hit countdown. It drops 0.1 per physics step and resets to 10 after each blow, so blows
    /// land about every hundred steps.
    /// </summary>
    private float counter = 10;
    
    public AudioClip[] death_sounds;
    public AudioClip[] walk_sounds;

	void Awake()
	{
        player = GameObject.FindGameObjectWithTag("Player");
		// Bones start kinematic so animation drives them until death.
		disableRagdoll (transform);
        
        sound = transform.FindChild("sound").GetComponent<AudioSource>();
	}
    
    void FixedUpdate()
    {
		if (health > 0 && GetComponent<zombie_move>().player_visible && GetComponent<zombie_move> ().agent.speed > 0 && breakDoor)
		{
			GameObject[] doors;
			doors = GameObject.FindGameObjectsWithTag ("Door");
			if (doors.Length > 0)
			{
				foreach (GameObject door in doors)
				{
					// Distance is measured from the first child's position, not from this object's
					// root.
					if (Vector3.Distance (transform.GetChild(0).position, door.transform.position) <= GetComponent<zombie_move>().attackDistance)
					{
						if (!door.GetComponent<BasicDoor> ().opened)
						{
                            // While hitting a closed door, zombie_move's target is pointed at this
                            // zombie itself instead of the player.
                            GetComponent<zombie_move>().target = transform;
							counter -= 0.1f;
							if (counter <= 0)
							{
                                GetComponent<zombie_move>().randomAttack();
								// The door takes zombie_move's damage, with a push of five times
								// this zombie's forward vector.
								door.GetComponent<BasicDoor>().ApplyDamage(GetComponent<zombie_move>().damage, transform.forward * 5);
								counter = 10;
								AudioSource.PlayClipAtPoint(woodHit, door.transform.position);
							}
							// Stops at the first closed door in range. Otherwise a later door in
							// the list could set the target back to the player.
							break;
						}
						else
						{
                            // Open or distant doors point the target back at the player. The last
                            // door scanned decides, unless a closed door ends the loop first.
                            GetComponent<zombie_move>().target = player.transform;
						}
					}
					else
					{
                        GetComponent<zombie_move>().target = player.transform;
					}
				}
			}
			else
			{
                GetComponent<zombie_move>().target = player.transform;
			}
		}
    }

    public void Update()
    {
    }

    public void applyDamage(int dmg)
    {
        if (health > 0)
        {
            health -= dmg;
            // Being hurt removes both of zombie_move's range limits, so the zombie hunts from
            // anywhere.
            GetComponent<zombie_move>().findDistance = int.MaxValue;
            GetComponent<zombie_move>().seeDistance = int.MaxValue;
            if (GetComponent<zombie_enabler>() != null)
            {
                GetComponent<zombie_enabler>().enableZombie();
            }
            // When the player holds a knife, its reloadSound plays on the AudioSource at the
            // weapon position.
            if (player.GetComponent<weapon_controller>().currentWeapon.type == weapon_controller.weaponType.knife)
            {
                player.GetComponent<weapon_controller>().currentWeapon.position.gameObject.GetComponent<AudioSource>().clip = player.GetComponent<weapon_controller>().currentWeapon.reloadSound;
                player.GetComponent<weapon_controller>().currentWeapon.position.gameObject.GetComponent<AudioSource>().Play();
            }
            if (health <= 0)
            {
                if (GetComponent<zombie_move>() != null)
                {
                    GetComponent<zombie_move>().enabled = false;
                }
                if (GetComponent<NavMeshAgent>() != null)
                {
                    GetComponent<NavMeshAgent>().enabled = false;
                }
                // The main AudioSource is disabled; the death clip plays on the "sound" child
                // instead.
                GetComponent<AudioSource>().enabled = false;
                GetComponent<Animation>().Stop();
                var rand = Random.Range(0, death_sounds.Length);
                sound.clip = death_sounds[rand];
                sound.Play();
                changeLayer(transform);
                enableRagdoll(transform);
                if (OnDeath != null)
                {
                    OnDeath();
                }
                // Counts the kill on the player.
                player.GetComponent<PlayerController>().kills++;
                // DestroyNow removes the whole object destroyTimeOut seconds later, leaving the
                // ragdoll visible until then.
                Invoke("DestroyNow", destroyTimeOut);
            }
        }
    }

    void DestroyNow()
    {
        Destroy(this.gameObject);
    }


    /// <summary>
    /// Recurses through all descendants. The root's own Rigidbody is not changed.
    /// </summary>
    public void disableRagdoll(Transform chld)
    {
        for (int i = 0; i < chld.childCount; i++)
        {
            if (chld.GetChild(i).gameObject.GetComponent<Rigidbody>() != null)
            {
                chld.GetChild(i).gameObject.GetComponent<Rigidbody>().isKinematic = true;
            }
			disableRagdoll (chld.GetChild (i));
        }
    }

    public void enableRagdoll(Transform chld)
    {
        for (int i = 0; i < chld.childCount; i++)
        {
            if (chld.GetChild(i).gameObject.GetComponent<Rigidbody>() != null)
            {
                chld.GetChild(i).gameObject.GetComponent<Rigidbody>().isKinematic = false;
            }
			enableRagdoll(chld.GetChild(i));
        }
    }

	/// <summary>
	/// Depth-first search by exact name. It returns the first match in child order, or null.
	/// </summary>
	public Transform GetChild(Transform chld, string name)
	{
		for (int i = 0; i < chld.childCount; i++)
		{
			if (chld.GetChild (i).gameObject.name == name)
			{
				return chld.GetChild (i);
			}
			else
			{
				Transform child = GetChild (chld.GetChild (i), name);
				if (child != null && child.name == name)
				{
					return child;
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// Moves every descendant, but not the root, to the PlayerIgnore layer.
	/// </summary>
	void changeLayer(Transform chld)
	{
		for (int i = 0; i < chld.childCount; i++)
		{
            chld.GetChild (i).gameObject.layer = LayerMask.NameToLayer ("PlayerIgnore");
            changeLayer(chld.GetChild(i));
		}
	}
}
