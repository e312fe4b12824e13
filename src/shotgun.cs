/*
 * Unlocks weapon slot 2 on the player's weapon_controller and links this item to it. Deactivation
 * disables the slot and passes -1 to switchWeapon. The object persists across scene loads.
 */
using UnityEngine;

public class shotgun : WeaponItem
{
	private void Awake()
	{
		// Detaching comes first because DontDestroyOnLoad keeps only root objects.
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
		player.GetComponent<weapon_controller>().weapons[2].enabled = true;
		player.GetComponent<weapon_controller>().weapons[2].itemAsoc = this;
		if (switching)
		{
			player.GetComponent<weapon_controller>().switchWeapon(2);
		}
		return true;
	}

	public override void deactivate()
	{
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
		player.GetComponent<weapon_controller>().weapons[2].enabled = false;
		player.GetComponent<weapon_controller>().switchWeapon(-1);
	}
}
