/*
 * Drives one zombie's navigation, animation, sounds and melee attacks around a single target
 * Transform, which defaults to the object tagged "Player". Update decides each frame whether the
 * zombie chases, loses interest or attacks (action), or just plays walk and idle animations
 * (walk). FixedUpdate runs a start delay and random idle wandering. Both share agent.speed,
 * _speed, counter, timer and dist. run() picks the chase animation and speed when the player is
 * first noticed, and checkRay gives line of sight from the head bone for both spotting and
 * attacking.
 */
using UnityEngine;

public class zombie_move : MonoBehaviour {
	
	public Transform target;
	public bool onlyRun, hardTarget;
	[HideInInspector]
	public NavMeshAgent agent;
	
	private bool attack;
	private AudioSource sound;
	private float _speed;
	private float timer;
	private float dist;
	private int r_anim;
	private int a_walk;
	private int counter;
	private int attack_counter;
	
	/// <summary>
	/// Distances are compared with the straight-line distance to the target, not the path length.
	/// </summary>
	public float attackDistance = 3.0f; //distance from which zombie can attack
	public float findDistance = 60.0f; //distance from which zombie run to the player
	/// <summary>
	/// Counted in FixedUpdate steps, not seconds. Awake replaces it with a random value from half
	/// of it up to it, so zombies do not wander in step.
	/// </summary>
	public float walkPeriod = 100.0f; //idling period
	public float minWalkDistance = 2.0f; //minimal distance of the idling
	public float maxWalkDistance = 4.0f; //maximal distance of the idling
	public float seeDistance = 120.0f; //distance from which zombie can see a player
	/// <summary>
	/// Awake overwrites this with the NavMeshAgent's own speed, so the inspector value here is not
	/// what the zombie uses.
	/// </summary>
	public float speed = 2.0f; //shambling speed
	public float runSpeed = 3.0f;
	public LayerMask rayMask; //layer mask for raycasting
	
	[HideInInspector]
	public bool player_visible;
	public bool useRaycast;
	public bool canRun = true;
	public int damage = 10;
	public int attack_interval = 70;
	
	/*Initializing*/
	void Awake () {
		agent = GetComponent<NavMeshAgent>();
		sound = transform.FindChild("sound").GetComponent<AudioSource>();
		// Zero speed keeps the zombie still until FixedUpdate has counted down the random start
		// delay from setCounter and restored _speed.
		speed = agent.speed;
		_speed = speed;
		agent.speed = 0;
		setCounter();
		if(target == null) {
			target = GameObject.FindGameObjectWithTag("Player").transform;
		}
		
		walkPeriod = Random.Range(walkPeriod/2, walkPeriod);
		// A value this large puts every distance inside both the chase and the see range, so a
		// hard target is chased from anywhere on the map.
		if(hardTarget) {
			findDistance = int.MaxValue;
			seeDistance = findDistance;
		}
	}
	
	/// <summary>
	/// Delay of 20 to 199 FixedUpdate steps before the agent gets its speed back, so zombies start
	/// moving at different times.
	/// </summary>
	private void setCounter() {
		counter = Random.Range(20, 200);
	}
	
	/*Attack zombie*/
	public void randomAttack() {
		int a = Random.Range(0, 2);
		if(a == 1) {
			GetComponent<Animation>().CrossFade("attack1");
		} else {
			GetComponent<Animation>().CrossFade("attack2");
		}
	}
	
	/// <summary>
	/// The first block ends the start delay. Once counter reaches zero, agent.speed is set to
	/// _speed again on every step.
	/// </summary>
	private void FixedUpdate() {
		
		if(counter > 0) {
			counter--;
		} else {
			agent.speed = _speed;
		}
		
		//In case if zombie could not see the player, zombie would not seek player
		if(agent.destination != target.position && agent.speed == 0 && dist < seeDistance) {
			if(timer < walkPeriod) {
				timer++;
			} else {
				float walkDistance = Random.Range(minWalkDistance + agent.stoppingDistance, maxWalkDistance + agent.stoppingDistance);
				Vector2 offset = Random.insideUnitCircle * walkDistance;
				
				Vector3 finalPos = transform.position + new Vector3 (offset.x, 0.0f, offset.y);
				agent.destination = finalPos;
				
				agent.speed = speed;
				timer = 0;
			}
		}
	}
	
	/*Playing random animation*/
	public void run() {
		player_visible = true;
		r_anim = Random.Range(0, 4);
		counter = 0;
		if(!canRun) {
			r_anim = 0;
		}
		
		if(onlyRun) {
			r_anim = Random.Range(1, 3);
		}
		
		agent.speed = _speed;
	}
	
	private void Update () {
		if(target != null) {
			// With raycasting on, the zombie only reacts when the first collider on rayMask within
			// seeDistance from its head is the player. Walls or other objects in between leave it
			// in walk().
			if(useRaycast) {
				Collider seen = checkRay(seeDistance);
				if(seen != null) {
					if(seen.transform.tag == "Player") {
						action();
					} else {
						walk();
					}
				} else {
					walk();
				}
			} else {
				action();
			}
		} else {
			target = GetComponent<zombie_controller>().player.transform;
		}
	}
	
	/// <summary>
	/// a_walk of -1 means a new walk or shamble animation must be picked. It is reset to -1 when
	/// the agent arrives, so each leg of wandering can look different.
	/// </summary>
	private void walk() {
		if(agent.speed > 0) {
			if(a_walk == -1) {
				a_walk = Random.Range(0, 2);
			}
			if(a_walk == 0) {
				GetComponent<Animation>().Play("walk");
			} else {
				GetComponent<Animation>().Play("shamble");
			}
			
			if(!agent.hasPath || agent.remainingDistance <= agent.stoppingDistance) {
				agent.speed = 0;
				a_walk = -1;
			}
		} else {
			GetComponent<Animation>().Play("idle");
		}
		
		if(counter <= 0) {
			setCounter();
		}
	}
	
	private void playRandomSound() {
		// Roughly a 1 in 50 chance per call to play a random clip from the controller's
		// walk_sounds.
		int rand = Random.Range(0, 50);
		if(rand == 0) {
			int a = Random.Range(0, GetComponent<zombie_controller>().walk_sounds.Length);
			sound.clip = GetComponent<zombie_controller>().walk_sounds[a];
			sound.Play();
		}
	}
	
	/*Finding destanation*/
	private void action() {
		dist = Vector3.Distance(transform.position, target.position);
		
		if(dist < findDistance) { //if zombie can find player
			agent.destination = target.position;
			if(agent.hasPath) {
				if(!player_visible) {
					run(); //run
				}
				timer = 0;
				// A stopped agent gets a new random delay, so the zombie pauses for 20 to 199
				// steps before it starts chasing.
				if(agent.speed == 0) {
					setCounter();
				}
				if(!sound.isPlaying) {
					playRandomSound();
				}
			}
		} else if(dist < seeDistance) { //if zombie can see player but can't find
			// Losing the player stops the agent where it stands and resets the speed to walking.
			// Clearing player_visible makes run() roll a new chase animation next time.
			if(player_visible) {
				agent.destination = transform.position;
				_speed = speed;
				player_visible = false;
				playRandomSound();
			}
			if(agent.speed > 0) {
				if(a_walk == -1) {
					a_walk = Random.Range(0, 2);
				}
				if(a_walk == 0) {
					GetComponent<Animation>().Play("walk");
				} else {
					GetComponent<Animation>().Play("shamble");
				}
				
				if(!agent.hasPath || agent.remainingDistance <= agent.stoppingDistance) {
					agent.speed = 0;
					a_walk = -1;
				}
			}
		}
		
		// attack_counter counts Update frames, not fixed steps, so the gap between hits depends on
		// frame rate. The counter starts at zero, so the first hit lands at once. attack stays
		// true until the animation stops playing, which blocks further hits during the swing.
		if(dist < attackDistance) { //if distance to player less than attack distance
			
			/*Attack*/
			Collider hit = checkRay(attackDistance);
			if(hit != null) {
				if(hit.tag == "Player" && !attack) {
					if(attack_counter > 0) {
						attack_counter--;
					} else {
						attack_counter = attack_interval;
						attack = true;
						randomAttack();
						target.GetComponent<PlayerController>().applyDamage(damage);
						// Turns the whole zombie toward the target, measured from its first child,
						// so the attack faces the player.
						transform.rotation = Quaternion.LookRotation(target.position - transform.GetChild(0).position);
					}
				}
			} else {
				if(!attack) {
					if(attack_counter > 0) {
						attack_counter--;
					} else {
						attack_counter = attack_interval;
						attack = true;
						randomAttack();
						if(target.tag == "Player") {
							target.GetComponent<PlayerController>().applyDamage(damage);
						}
						if(hit != null) {
							transform.rotation = Quaternion.LookRotation(hit.transform.position - transform.GetChild(0).position);
						}
					}
				}
			}
		} else if(dist < findDistance && agent.hasPath) { //zombie shambling or running
			attack = false;
			if(agent.speed > 0) {
				if(r_anim == 0) {
					_speed = speed;
					GetComponent<Animation>().CrossFade("shamble");
				}
				
				if(r_anim == 1) {
					_speed = runSpeed;
					GetComponent<Animation>().CrossFade("run");
				}
				
				if(r_anim == 2) {
					_speed = runSpeed;
					GetComponent<Animation>().CrossFade("zombieRun");
				}
				
				if(r_anim == 3) {
					_speed = speed;
					GetComponent<Animation>().CrossFade("walk");
				}
				
			}
		} else { //idle
			if(counter <= 0) {
				setCounter();
			}
			attack = false;
			GetComponent<Animation>().CrossFade("idle");
		}
		
		// Clearing attack once no clip is playing re-arms the attack cooldown.
		if(!GetComponent<Animation>().isPlaying) {
			attack = false;
		}
	}
	
	/// <summary>
	/// Casts from the "Bip01 Head" bone toward the target's position. It returns the first collider
	/// on rayMask within dist, or null, so the result may be any obstacle and not the target.
	/// </summary>
	public Collider checkRay(float dist) {
		Vector3 targetDirection = target.position - GetComponent<zombie_controller>().GetChild(transform, "Bip01 Head").position;
		float distance = targetDirection.magnitude;
		Vector3 _direction = targetDirection / distance;
		
		RaycastHit hit;
		Ray ray = new Ray(GetComponent<zombie_controller>().GetChild(transform, "Bip01 Head").position, _direction);
		
		if(Physics.Raycast(ray, out hit, dist, rayMask)) {
			return hit.collider;
		}
		
		return null;
	}
}
