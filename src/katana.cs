/*
 * Unlocks weapon slot 8 on the player's weapon_controller, links this item as its itemAsoc, and
 * switches to it when requested. The object persists across scene loads.
 */
using UnityEngine;

public class katana : WeaponItem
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
		player.GetComponent<weapon_controller>().weapons[8].enabled = true;
		player.GetComponent<weapon_controller>().weapons[8].itemAsoc = this;
		if (switching)
		{
			player.GetComponent<weapon_controller>().switchWeapon(8);
		}
		return true;
	}

	public override void deactivate()
	{
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
		player.GetComponent<weapon_controller>().weapons[8].enabled = false;
		player.GetComponent<weapon_controller>().switchWeapon(-1);
	}
}
