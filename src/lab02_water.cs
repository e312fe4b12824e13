/*
 * destroy schedules dest to run 0.1 seconds later, and dest removes this object, so removal is
 * delayed rather than immediate.
 */
using UnityEngine;

public class lab02_water : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void destroy()
	{
		Invoke("dest", 0.1f);
	}

	void dest()
	{
		Destroy(gameObject);
	}
}
