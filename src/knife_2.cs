/*
 * Unlocks weapon slot 10 on the player's weapon_controller, links this item to it, and draws it
 * when switching is true. The object persists across scene loads.
 */
using UnityEngine;

public class knife_2 : WeaponItem
{
	private void Awake()
	{
		// The object is unparented first because DontDestroyOnLoad keeps only root objects.
		base.transform.SetParent(null);
		Object.DontDestroyOnLoad(base.gameObject);
	}

	public override bool activate(bool switching = true)
	{
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
		player.GetComponent<weapon_controller>().weapons[10].enabled = true;
		player.GetComponent<weapon_controller>().weapons[10].itemAsoc = this;
		if (switching)
		{
			player.GetComponent<weapon_controller>().switchWeapon(10);
		}
		return true;
	}

	public override void deactivate()
	{
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
		player.GetComponent<weapon_controller>().weapons[10].enabled = false;
		player.GetComponent<weapon_controller>().switchWeapon(-1);
	}
}
