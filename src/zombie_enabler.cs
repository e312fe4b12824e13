/*
 * Keeps a zombie dormant until the player comes near. Start turns off the controller and movement
 * scripts, and zombie_controller bodies are left as loose ragdolls. Update wakes the zombie within
 * enableDistance, first requiring the head ray to reach the player when useRaycast is set.
 * enableZombie re-enables the scripts and agent and then removes this component, so waking happens
 * once. The damage handlers also call it.
 */
using UnityEngine;

public class zombie_enabler : MonoBehaviour {

	private GameObject player;
	public float enableDistance = 2;
	public bool useRaycast = true;

	// Use this for initialization
	void Start () {
		player = GameObject.FindGameObjectWithTag ("Player");
        if (GetComponent<zombie_controller>() != null)
        {
            GetComponent<zombie_controller>().enabled = false;
        }
        if (GetComponent<zombie_move>() != null)
        {
            GetComponent<zombie_move>().enabled = false;
        }
        if (GetComponent<ZombieController>() != null)
        {
            GetComponent<ZombieController>().enabled = false;
        }
        if (GetComponent<zombie_controller>() != null)
        {
            // Only zombie_controller bodies start limp; ZombieController bodies keep their
            // kinematic bones.
            GetComponent<zombie_controller>().enableRagdoll(transform);
        }
	}
	
	// Update is called once per frame
	void Update () {
		float distance = Vector3.Distance (transform.position, player.transform.position);
		if (distance < enableDistance)
		{
            if (useRaycast)
            {
                Collider ray = null;
                if (GetComponent<zombie_move>() != null)
                {
                    // This uses whichever controller exists to cast from the zombie's head toward
                    // the player.
                    ray = GetComponent<zombie_move>().checkRay(enableDistance);
                }
                else if (GetComponent<ZombieController>() != null)
                {
                    ray = GetComponent<ZombieController>().checkRay(enableDistance);
                }
                if (ray != null && ray.tag == "Player")
                {
                    enableZombie();
                }
            }
            else
            {
                enableZombie();
            }
		}
	}

    public void enableZombie()
    {
        if (GetComponent<zombie_controller>() != null)
        {
            // A zombie_controller zombie that is already dead stays a ragdoll. The
            // ZombieController branch has no health check.
            if (GetComponent<zombie_controller>().health > 0)
            {
                GetComponent<zombie_controller>().enabled = true;
                GetComponent<zombie_move>().enabled = true;
                GetComponent<NavMeshAgent>().enabled = true;
                GetComponent<zombie_controller>().disableRagdoll(transform);
            }
        }
        else if (GetComponent<ZombieController>() != null)
        {
            GetComponent<ZombieController>().enabled = true;
            GetComponent<NavMeshAgent>().enabled = true;
        }
        // The component is removed even when neither controller was found.
        Destroy(this);
    }
}
