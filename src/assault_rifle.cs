/*
 * Unlocks weapon slot 1 on the player's weapon_controller, stores this item as that slot's
 * itemAsoc, and can draw it at once. The object survives scene loads.
 */
using UnityEngine;

public class assault_rifle : WeaponItem
{
	private void Awake()
	{
		// Unparenting is needed because DontDestroyOnLoad only keeps root objects.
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
		player.GetComponent<weapon_controller>().weapons[1].enabled = true;
		player.GetComponent<weapon_controller>().weapons[1].itemAsoc = this;
		if (switching)
		{
			player.GetComponent<weapon_controller>().switchWeapon(1);
		}
		return true;
	}

	public override void deactivate()
	{
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
		player.GetComponent<weapon_controller>().weapons[1].enabled = false;
		// After the slot is disabled, -1 is passed to switchWeapon.
		player.GetComponent<weapon_controller>().switchWeapon(-1);
	}
}
