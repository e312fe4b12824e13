/*
 * Sets itself as the player's armorItem when activated and clears it on deactivation. The player
 * is found by tag on each call rather than cached.
 */
using UnityEngine;

public class armor_1 : Armor
{
	private void Awake()
	{
		base.transform.SetParent(null);
		Object.DontDestroyOnLoad(base.gameObject);
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	public override bool activate(bool switching = true)
	{
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
		player.armorItem = this;
		return true;
	}

	public override void deactivate()
	{
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
		player.armorItem = null;
	}
}
