/*
 * When the player enters this trigger, advances the diary by closing task 1, adding event 1 and
 * opening task 2. It then destroys the trigger so this happens only once.
 */
using UnityEngine;

public class go_to_lab : MonoBehaviour 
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
			c.gameObject.GetComponent<PlayerDiary>().DisableTask(1);
			c.gameObject.GetComponent<PlayerDiary>().EnableEvent(1);
			c.gameObject.GetComponent<PlayerDiary>().EnableTask(2);
			Destroy(gameObject);
		}
	}
}
