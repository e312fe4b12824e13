/*
 * The first time the player enters, shows the localized run hint via PlayerController.ShowHint
 * with 250, then destroys the trigger.
 */
using UnityEngine;

public class run_hint : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}



	void OnTriggerEnter(Collider col)
	{
		if(col.transform.gameObject.tag == "Player")
		{
			col.gameObject.GetComponent<PlayerController>().ShowHint(Strings.runHelp, 250);
			Destroy(gameObject);
		}
	}
}
