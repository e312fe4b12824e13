/*
 * Using it adds a flat 25 to the player's hp. It always returns true.
 */
using UnityEngine;

public class pills : Item
{
	private void Awake()
	{
		base.transform.SetParent(null);
		Object.DontDestroyOnLoad(base.gameObject);
	}

	public override bool activate(bool switching = true)
	{
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
		// No upper limit is applied here.
		player.GetComponent<PlayerController>().hp += 25f;
		return true;
	}
}
