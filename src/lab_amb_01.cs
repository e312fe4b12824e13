/*
 * The first time the player enters this trigger, plays the assigned AudioSource and destroys the
 * trigger, so the sound starts only once.
 */
using UnityEngine;

public class lab_amb_01 : MonoBehaviour 
{

	public AudioSource src;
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
			src.GetComponent<AudioSource>().Play();
			Destroy(gameObject);
		}
	}
}
