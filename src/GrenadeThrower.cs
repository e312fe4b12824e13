/*
 * Once timeToDestruct seconds have passed after Start, spawns effect at the object's current
 * position with no rotation and destroys the object.
 */
using UnityEngine;

public class GrenadeThrower : MonoBehaviour
{
	public GameObject effect;
	public float timeToDestruct = 3;
	
	void Start()
	{
		Invoke ("Boom", timeToDestruct);
	}
	
	void Update()
	{
	}
	
	void Boom()
	{
		Instantiate(effect, transform.position, Quaternion.identity);
		Destroy(this.gameObject);
	}
}
