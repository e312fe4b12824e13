/*
 * Runs an Animator-driven zombie that eats, lies or stands idle until the player comes within
 * findDistance, and then hunts for good. While hunting it steers a NavMeshAgent at the player,
 * sets the walk, run or attack animator flags by distance, and writes the chosen speed into the
 * agent. applyDamage handles being hurt: it alarms nearby zombies, subtracts health, plays a hit
 * reaction and wakes a zombie_enabler. At zero health it switches the body to a ragdoll, raises
 * OnDeath and removes its collider and itself. checkRay casts from the head bone toward the player
 * and serves Attack, the alarm check and zombie_enabler.
 */
using UnityEngine;
using UnityStandardAssets.Utility;

public class ZombieController : MonoBehaviour
{
    public LayerMask rayMask;
    public delegate void onDeath();
    /// <summary>
    /// Raised once, in the same call where health reaches zero, just before this component destroys
    /// itself.
    /// </summary>
    public event onDeath OnDeath;
    
    // zombie settings
    public float health = 100;
    public int damage = 10;
    public float destroyTimeOut = 10;
    /// <summary>
    /// Detection radius. It is raised to int.MaxValue once the player is found, or the zombie is
    /// hurt or alarmed, so the hunt never ends.
    /// </summary>
    public float findDistance = 15;
    public float attackDistance = 2.1f;
    
    public float speed = 2;
    public float runSpeed = 4;
    public float crawlSpeed = 0.2f;
    public bool canRun = true;
    public bool canCrawl = true;
    public bool canHit = true;
    public bool alarmBySound = true;
    [Range(0.0f, 20.0f)]
    public float loudness = 7;
    public bool onlyRun;
    
    public bool eatOnStart;
    public bool layAtStart;
    public AudioClip eatSound;
    public AudioClip[] death_sounds;
    public AudioClip[] walk_sounds;

    private GameObject player;
    private Animator anim;
    private AudioSource sound;
    private float time;
    /// <summary>
    /// Recomputed every Update and copied into the agent's speed.
    /// </summary>
    private float _speed;
    private bool runable;
    private float _findDistance;
    
    /// <summary>
    /// Sound timer that advances 0.1 per physics step up to s_time_length, giving about fifty steps
    /// between sound attempts. It starts at the limit, so the first eligible step tries a sound at
    /// once.
    /// </summary>
    private float s_time = 5;
    private float s_time_length = 5;
    private float attack_speed = 7;
    /// <summary>
    /// Makes the first sound attempt always succeed, instead of the usual one-in-two chance.
    /// </summary>
    private bool firstRun = true;

    void Awake()
    {
        anim = transform.GetComponent<Animator>();
        // Requires a child named "sound" with an AudioSource; all voice clips play through it.
        sound = transform.FindChild("sound").GetComponent<AudioSource>();
        // Bones start kinematic so the Animator drives them; enableRagdoll releases them on death.
        disableRagdoll(transform);
        _findDistance = findDistance;
    }

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        
        // The integer Random.Range excludes its max, so rand is 0 or 1 and a canRun zombie runs
        // half the time. onlyRun then forces running even when canRun is false.
        var rand = Random.Range(0, 2);
        if (canRun)
        {
            if (rand == 0)
            {
                runable = true;
            }
        }
        else
        {
            runable = false;
        }
		
		if (onlyRun)
		{
			runable = true;
		}
        
        // A looping eat clip marks an idle zombie. Update stops it when the player is detected,
        // and applyDamage clears the loop flag.
        if (eatOnStart)
        {
            anim.SetBool("Eat", true);
            sound.clip = eatSound;
            sound.loop = true;
            sound.Play();
        }
        else if (layAtStart)
        {
            anim.SetTrigger("Lay");
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.white;
        // Both gizmo spheres are drawn 2 units smaller than the radii the code actually uses.
        Gizmos.DrawWireSphere(transform.position, loudness - 2);
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position, findDistance - 2);
    }
    
    void FixedUpdate()
    {
        // Walk sounds play only while alive, outside one specific animator state, and while one of
        // the attack, walk or run flags is set.
        if (anim.GetCurrentAnimatorStateInfo(0).fullPathHash != -1741349753)
        {
            if (anim.GetBool("Attack") || anim.GetBool("Walk") || anim.GetBool("Run"))
            {
                if (health > 0)
                {
                    if (s_time < s_time_length)
                    {
                        s_time += 0.1f;
                    }
                    else
                    {
                        s_time = 0;
                        playRandomSound();
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Deals damage only when the first collider on the attackDistance ray is tagged Player. The
    /// integer range excludes its max, so with damage 10 the hit is 10 to 14.
    /// </summary>
    public void Attack()
    {
        Collider ray = checkRay(attackDistance);
        if (ray != null && ray.tag == "Player")
        {
            player.GetComponent<PlayerController>().applyDamage(Random.Range(damage, damage + 5));
        }
    }

    private void playRandomSound()
    {
        // After the first attempt, each attempt has a one-in-two chance. It is skipped while a
        // clip is still playing, so clips never cut each other off.
        var rand = Random.Range(0, 2);
        if (firstRun)
        {
            rand = 0;
            firstRun = false;
        }
        if (rand == 0 && !sound.isPlaying)
        {
            var rs = Random.Range(0, gameObject.GetComponent<ZombieController>().walk_sounds.Length);
            sound.clip = gameObject.GetComponent<ZombieController>().walk_sounds[rs];
            sound.Play();
        }
    }   

    void Update()
    {
        if (anim != null && health > 0)
        {
            if (runable)
            {
                _speed = runSpeed;
            }
            else
            {
                _speed = speed;
            }
            
            // In either of these two animator states the agent speed is forced to 0, so the zombie
            // does not move.
            if (anim.GetCurrentAnimatorStateInfo(0).fullPathHash == -1005802792 || anim.GetCurrentAnimatorStateInfo(0).fullPathHash == -1741349753)
            {
                _speed = 0;
            }
            
            float distance = float.MaxValue;
            if (player != null)
            {
                distance = Vector3.Distance(transform.position, player.transform.position);
            }
            
            // Entering range sets findDistance to int.MaxValue, so this branch is taken on every
            // later frame as well while there is a player; without one the distance stays above it.
            if (distance <= findDistance)
            {
                GetComponent<NavMeshAgent>().enabled = true;
                
                if (sound.loop)
                {
                    sound.Stop();
                    sound.loop = false;
                }
                findDistance = int.MaxValue;
                
                // A lying zombie stands up once, and its speed stays 0 for this frame.
                if (layAtStart)
                {
                    layAtStart = false;
                    anim.SetBool("StandUp", true);
                    _speed = 0;
                }
                
                if (GetComponent<NavMeshAgent>().enabled)
                {
                    GetComponent<NavMeshAgent>().destination = player.transform.position;
                }

                // Within attackDistance all movement flags are cleared and Attack is set. The
                // zombie turns toward the player on the yaw axis only, keeping its x and z tilt,
                // except while in one specific animator state.
                if (distance <= attackDistance)
                {
                    anim.SetBool("Run", false);
                    anim.SetBool("Walk", false);
                    anim.SetBool("Eat", false);
                    anim.SetBool("Attack", true);
                    _speed = 0;
                    
                    if (anim.GetCurrentAnimatorStateInfo(0).fullPathHash != -1741349753)
                    {
                        transform.eulerAngles = new Vector3(transform.eulerAngles.x, Quaternion.LookRotation(player.transform.position - transform.position).eulerAngles.y, transform.eulerAngles.z);
                    }
                }
                else
                {
                    if (runable)
                    {
                        anim.SetBool("Run", true);
                        anim.SetBool("Walk", false);
                        anim.SetBool("Eat", false);
                    }
                    else
                    {
                        anim.SetBool("Walk", true);
                        anim.SetBool("Run", false);
                        anim.SetBool("Eat", false);
                    }
                    anim.SetBool("Attack", false);
                }
            }
            else
            {
                // Outside range the agent is switched off and the walk and run flags are cleared;
                // the Eat flag is left as it was.
                GetComponent<NavMeshAgent>().enabled = false;
                
                anim.SetBool("Run", false);
                anim.SetBool("Walk", false);
            }
            GetComponent<NavMeshAgent>().speed = _speed;
        }
        if (anim.GetBool("Attack"))
        {
            GetComponent<NavMeshAgent>().enabled = false;
        }
    }
    

    /// <summary>
    /// Ignored once health is 0 or below. Neighbours are alarmed only when this zombie's 7-unit
    /// head-to-player ray hits nothing or hits a Zombie-tagged collider. The same ray decides for
    /// every neighbour that OverlapSphere returns.
    /// </summary>
    public void applyDamage(int dmg)
    {
        sound.loop = false;
        if (health > 0)
        {
            var  getAlarm = Physics.OverlapSphere(transform.position, loudness);
            foreach (var hit in getAlarm)
            {
                if (hit.gameObject.GetComponent<ZombieController>() != null)
                {
                    var ray = checkRay(7);
                    if (ray == null || ray.tag == "Zombie")
                    {
                        hit.gameObject.GetComponent<ZombieController>().Alarm();
                    }
                }
            }
            
            // Being hurt makes the zombie hunt forever, even if the player was out of range.
            findDistance = int.MaxValue;
            health -= dmg;
            // There is no hit reaction when canHit is off, for a zombie still lying, or in one
            // specific animator state.
            if (canHit && !layAtStart)
            {
                if (anim.GetCurrentAnimatorStateInfo(0).fullPathHash != -1741349753)
                {
                    anim.CrossFade("Hit", 0.05f);
                }
            }
            // Wakes a dormant zombie that was shot before it was woken.
            if (GetComponent<zombie_enabler>() != null)
            {
                GetComponent<zombie_enabler>().enableZombie();
            }
            // On death both audio sources stop, child objects move to the PlayerIgnore layer,
            // bones become physical, and the agent and Animator stop.
            if (health <= 0)
            {
                sound.Stop();
                GetComponent<AudioSource>().Stop();
                changeLayer(transform);
                enableRagdoll(transform);
                if (GetComponent<NavMeshAgent>() != null)
                {
                    GetComponent<NavMeshAgent>().enabled = false;
                }
                if (GetComponent<Animator>() != null)
                {
                    GetComponent<Animator>().Stop();
                }
                
                // The range is twice the clip count, so a death sound plays half the time. With 3
                // clips rand is 0 to 5: 0 to 2 pick a clip and 3 to 5 stay silent. With no clips
                // rand is 0 and nothing plays.
                var rand = Random.Range(0, death_sounds.Length * 2);
                if (rand < death_sounds.Length)
                {
                    sound.clip = death_sounds[rand];
                    sound.Play();
                }
                if (OnDeath != null)
                {
                    OnDeath();
                }
                
                // Turns on the Standard Assets TimedObjectDestructor on the body. It then removes
                // the capsule collider and this script, so no further updates or damage are
                // handled.
                GetComponent<TimedObjectDestructor>().enabled = true;
                Destroy(GetComponent<CapsuleCollider>());
                Destroy(this);
            }
        }
    }

    void DestroyNow()
    {
        Destroy(this.gameObject);
    }


    /// <summary>
    /// Walks every descendant depth-first. The root itself is not touched.
    /// </summary>
    public void disableRagdoll(Transform chld)
    {
        for (int i = 0; i < chld.childCount; i++)
        {
            if (chld.GetChild(i).gameObject.GetComponent<Rigidbody>() != null)
            {
                chld.GetChild(i).gameObject.GetComponent<Rigidbody>().isKinematic = true;
            }
            disableRagdoll(chld.GetChild(i));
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
    /// Depth-first search for an exact name. It returns the first match in child order, or null
    /// when nothing matches.
    /// </summary>
    public Transform GetChild(Transform chld, string name)
    {
        for (int i = 0; i < chld.childCount; i++)
        {
            if (chld.GetChild(i).gameObject.name == name)
            {
                return chld.GetChild(i);
            }
            else
            {
                Transform child = GetChild(chld.GetChild(i), name);
                if (child != null && child.name == name)
                {
                    return child;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Recurses through all descendants but leaves the root's own layer unchanged.
    /// </summary>
    void changeLayer(Transform chld)
    {
        for (int i = 0; i < chld.childCount; i++)
        {
            chld.GetChild(i).gameObject.layer = LayerMask.NameToLayer("PlayerIgnore");
            changeLayer(chld.GetChild(i));
        }
    }

    /// <summary>
    /// Called by hurt neighbours in applyDamage; it has no effect when alarmBySound is off.
    /// </summary>
    public void Alarm()
    {
        if (alarmBySound)
            findDistance = int.MaxValue;
    }

    /// <summary>
    /// Looks up the head bone under three names in turn. It casts from there toward the player,
    /// limited by dist and rayMask, and returns the first collider hit or null.
    /// </summary>
    public Collider checkRay(float dist)
    {
        var head = GetChild(transform, "Head");
        if (head == null)
            head = GetChild(transform, "Bip01 Head");
        if (head == null)
            head = GetChild(transform, "head");
        
        Vector3 heading = player.transform.position - head.position;
        float distance = heading.magnitude;
        Vector3 rayDir = heading/distance;
        RaycastHit hit;
        Ray ray = new Ray(head.position, rayDir);
        
        if (Physics.Raycast(ray, out hit, dist, rayMask))
        {
            return hit.collider;
        }
        return null;
    }
}
