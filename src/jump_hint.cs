/*
 * The first time the player enters this trigger, shows the localized jump hint via
 * PlayerController.ShowHint with 250, then destroys the trigger so the hint never repeats.
 */
using UnityEngine;

public class jump_hint : MonoBehaviour 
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
			col.gameObject.GetComponent<PlayerController>().ShowHint(Strings.jumpHelp, 250);
			Destroy(gameObject);
		}
	}
}
