/*
 * When called, waterDown fires the Move trigger on the assigned Animator; the class does nothing
 * else.
 */
using UnityEngine;

public class lab02_vent_anim : MonoBehaviour 
{
	public Animator animator;
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void waterDown()
	{
		animator.SetTrigger("Move");
	}
}
