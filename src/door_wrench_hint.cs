/*
 * Contains only empty Start and Update methods, so attaching it has no effect.
 */
using UnityEngine;

public class door_wrench_hint : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
