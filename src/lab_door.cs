/*
 * Drives an animated door through the Animator on its parent object. Each onTrigger either plays
 * the locked sound or switches between the Open and Close triggers, plays the matching clip and
 * alarms nearby zombies. busy blocks further switching for busyTime seconds until freeDoor clears
 * it. With unlockByKey set and a key assigned, FixedUpdate recomputes locked every physics step
 * from whether the player's inventory holds an item with the key's name, which overrides locked
 * values set by other scripts.
 */
using UnityEngine;

public class lab_door : Action 
{
	[Range(0.0f, 5.0f)]
	public float busyTime = 0.5f;
	public bool opened;
	public AudioClip openSound;
	public AudioClip closeSound;
	public AudioClip lockedSound;
	public bool locked;
	public bool unlockByKey = true;
	public Item key;
	public bool disposableKey = true;
	public bool oneTimeKey;
	public bool ghostDoor;
	public GameObject collider;
	public string lockedMessage = string.Empty;
	[Range(0.0f, 20.0f)]
	public float soundDistance = 12.0f;
	
	private bool busy;
	private Animator anim;
	// Use this for initialization
	void Start () 
	{
		anim = transform.parent.gameObject.GetComponent<Animator>();
		if(opened)
		{
			anim.SetTrigger("Open");
		}
	}
	
	// Update is called once per frame
	void FixedUpdate () 
	{
		if(unlockByKey && key != null) 
		{
			Item keyItem = GameObject.FindGameObjectWithTag("Player").GetComponent<Inventory>().findItem(key.item_name);
			if(keyItem != null)
			{
				locked = false;
			}
			else
			{
				locked = true;
			}
		}
	}

	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.white;
		Gizmos.DrawWireSphere(transform.position, soundDistance);
	}


	public void freeDoor()
	{
		busy = false;
	}	

	public override void onTrigger()
	{
		if(unlockByKey && key != null) 
		{
			Item keyItem = GameObject.FindGameObjectWithTag("Player").GetComponent<Inventory>().findItem(key.item_name);
			if(keyItem != null)
			{
				locked = false;
				if(disposableKey)
				{
					GameObject.FindGameObjectWithTag("Player").GetComponent<Inventory>().destroyItem(keyItem);
				}
			}
			else
			{
				locked = true;
			}
		}

		if(!locked)
		{
			if(opened)
			{
				float dist = Vector3.Distance(transform.position, GameObject.FindGameObjectWithTag("Player").transform.position);
				// Closing is refused while the player is within 1 unit of the door. At a distance
				// of 0.8, for example, the call does nothing, not even play a sound.
				if(dist > 1 && !busy)
				{
					// Closing the door
					if(ghostDoor)
					{
						collider.GetComponent<Collider>().enabled = true;
					}
					anim.SetTrigger("Close");
					opened = false;
					AudioSource.PlayClipAtPoint(closeSound, transform.position);

					busy = true;
					ZombieWakeUp();
					Invoke("freeDoor", busyTime);
				}
			}
			else if(!busy)
			{
				//Opening the door
				if(ghostDoor)
				{
					// For a ghost door the separate collider is off while opening, and
					// EnableCollider turns it back on after a fixed 0.5 seconds, independent of
					// busyTime.
					collider.GetComponent<Collider>().enabled = false;
					Invoke("EnableCollider", 0.5f);
				}
				anim.SetTrigger("Open");
				opened = true;
				AudioSource.PlayClipAtPoint(openSound, transform.position);

				busy = true;
				ZombieWakeUp();
				Invoke("freeDoor", busyTime);
			}
		}
		else
		{
			if(lockedSound != null)
			{
				AudioSource.PlayClipAtPoint(lockedSound, transform.position);
			}
		}
		
	}

	public void EnableCollider()
	{
		collider.GetComponent<Collider>().enabled = true;
	}

	public void ZombieWakeUp()
	{
		// Only colliders whose own GameObject carries a ZombieController get Alarm, so a zombie
		// whose collider sits on a child object is skipped.
		Collider[] cols = Physics.OverlapSphere(transform.position, soundDistance);
		foreach(Collider col in cols)
		{
			if(col.gameObject.GetComponent<ZombieController>() != null)
			{
				col.gameObject.GetComponent<ZombieController>().Alarm();
			}
		}
	}

	/// <summary>
	/// Always ends with locked set. Only if the door was open does it close with sound and the
	/// zombie alarm. In that case oneTimeKey also clears key, which stops FixedUpdate from
	/// recomputing locked from the inventory.
	/// </summary>
	public void CloseAndLock()
	{
		if(opened)
		{
			anim.SetTrigger("Close");
			opened = false;
			AudioSource.PlayClipAtPoint(closeSound, transform.position);
			busy = true;
			if(oneTimeKey)
			{
				key = null;
			}
			
			ZombieWakeUp();
			Invoke("freeDoor", busyTime);
		}
		locked = true;
	}
}
