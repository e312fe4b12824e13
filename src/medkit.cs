/*
 * Using it adds a flat 50 to the player's hp and always reports success.
 */
using UnityEngine;

public class medkit : Item
{
	private void Awake()
	{
		base.transform.SetParent(null);
		Object.DontDestroyOnLoad(base.gameObject);
	}

	private void Start()
	{
	}

	public override bool activate(bool switching = true)
	{
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
		// No cap is applied in this method.
		player.GetComponent<PlayerController>().hp += 50f;
		return true;
	}
}
