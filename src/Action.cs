/*
 * Base class whose virtual onTrigger does nothing. The interactive scripts here derive from it and
 * override onTrigger with their effect.
 */
using UnityEngine;

public class Action : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
	{	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public virtual void onTrigger()
	{
		
	}
}
