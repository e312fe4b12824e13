/*
 * Unlocks weapon slot 3 on the player's weapon_controller and records this item as the slot's
 * itemAsoc. The object persists across scene loads.
 */
using UnityEngine;

public class knife : WeaponItem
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
		player.GetComponent<weapon_controller>().weapons[3].enabled = true;
		player.GetComponent<weapon_controller>().weapons[3].itemAsoc = this;
		if (switching)
		{
			player.GetComponent<weapon_controller>().switchWeapon(3);
		}
		return true;
	}

	public override void deactivate()
	{
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
		player.GetComponent<weapon_controller>().weapons[3].enabled = false;
		// The slot is disabled before -1 is passed to switchWeapon, for any slot state.
		player.GetComponent<weapon_controller>().switchWeapon(-1);
	}
}
