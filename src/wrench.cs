/*
 * Unlocks weapon slot 9 on the player's weapon_controller, links it to this item through itemAsoc,
 * and switches to it when asked. The object persists across scene loads.
 */
using UnityEngine;

public class wrench : WeaponItem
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
		player.GetComponent<weapon_controller>().weapons[9].enabled = true;
		// itemAsoc is set on each activation, so the slot always points at the item most recently
		// used.
		player.GetComponent<weapon_controller>().weapons[9].itemAsoc = this;
		if (switching)
		{
			player.GetComponent<weapon_controller>().switchWeapon(9);
		}
		return true;
	}

	public override void deactivate()
	{
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
		player.GetComponent<weapon_controller>().weapons[9].enabled = false;
		player.GetComponent<weapon_controller>().switchWeapon(-1);
	}
}
