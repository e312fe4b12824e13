/*
 * Unlocks weapon slot 0 on the player's weapon_controller, stores this item as that slot's
 * itemAsoc, and can draw it immediately. The object persists across scene loads.
 */
using UnityEngine;

public class pistol : WeaponItem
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
		player.GetComponent<weapon_controller>().weapons[0].enabled = true;
		player.GetComponent<weapon_controller>().weapons[0].itemAsoc = this;
		if (switching)
		{
			player.GetComponent<weapon_controller>().switchWeapon(0);
		}
		return true;
	}

	public override void deactivate()
	{
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
		player.GetComponent<weapon_controller>().weapons[0].enabled = false;
		player.GetComponent<weapon_controller>().switchWeapon(-1);
	}
}
