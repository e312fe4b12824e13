/*
 * Subscribes to the shotgun component's OnTake and shows shotgunHint through the player's
 * PlayerController the first time the event fires. The show flag suppresses later takes.
 */
using UnityEngine;

public class take_shotgun : MonoBehaviour 
{

	bool show = true;
	// Use this for initialization
	void Start () 
	{
		GetComponent<shotgun>().OnTake += Take_shotgun_OnTake;
	}

	void Take_shotgun_OnTake ()
	{
		if(show)
		{
			GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>().ShowHint(Strings.shotgunHint, 250);
			show = false;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
