/*
 * On the player's first entry into this trigger, calls EnableHelp on the player's InventoryHelp
 * component and then destroys the trigger.
 */
using UnityEngine;

public class inventory_help : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	void OnTriggerEnter(Collider c)
	{
		if(c.tag == "Player")
		{
			c.gameObject.GetComponent<InventoryHelp>().EnableHelp();
			Destroy(gameObject);
		}
	}
}
