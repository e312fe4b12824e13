/*
 * The first time the player enters this trigger, turns off the assigned highlighter and destroys
 * the trigger object.
 */
using UnityEngine;

public class hightlight_remover : MonoBehaviour 
{
	public Hightlighter hightlighter;
	// Use this for initialization
	void Start () 
	{	
	}
	
	void OnTriggerEnter(Collider col)
	{
		if(col.transform.gameObject.tag == "Player")
		{
			hightlighter.Deactivate();
			
			Destroy(gameObject);
		}
	}
}
