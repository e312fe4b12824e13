/*
 * Unlocks weapon slot 6 on the player's weapon_controller, links this item as its itemAsoc, and
 * optionally switches to it. The object persists across scene loads.
 */
using UnityEngine;

public class mp5 : WeaponItem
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
		player.GetComponent<weapon_controller>().weapons[6].enabled = true;
		player.GetComponent<weapon_controller>().weapons[6].itemAsoc = this;
		if (switching)
		{
			player.GetComponent<weapon_controller>().switchWeapon(6);
		}
		return true;
	}

	public override void deactivate()
	{
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
		player.GetComponent<weapon_controller>().weapons[6].enabled = false;
		// After the slot is disabled, -1 is passed to switchWeapon.
		player.GetComponent<weapon_controller>().switchWeapon(-1);
	}
}
