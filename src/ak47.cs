/*
 * Unlocks weapon slot 4 on the player's weapon_controller and links it to this item. The object
 * persists across scene loads.
 */
using UnityEngine;

public class ak47 : WeaponItem
{
	private void Awake()
	{
		// The object is detached first because DontDestroyOnLoad only keeps root objects.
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
		player.GetComponent<weapon_controller>().weapons[4].enabled = true;
		player.GetComponent<weapon_controller>().weapons[4].itemAsoc = this;
		// With switching false, the slot is unlocked and linked without calling switchWeapon.
		if (switching)
		{
			player.GetComponent<weapon_controller>().switchWeapon(4);
		}
		return true;
	}

	public override void deactivate()
	{
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
		player.GetComponent<weapon_controller>().weapons[4].enabled = false;
		player.GetComponent<weapon_controller>().switchWeapon(-1);
	}
}
