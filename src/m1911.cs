/*
 * Unlocks weapon slot 5 on the player's weapon_controller and links it to this item through
 * itemAsoc. The object persists across scene loads.
 */
using UnityEngine;

public class m1911 : WeaponItem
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
		player.GetComponent<weapon_controller>().weapons[5].enabled = true;
		player.GetComponent<weapon_controller>().weapons[5].itemAsoc = this;
		if (switching)
		{
			player.GetComponent<weapon_controller>().switchWeapon(5);
		}
		return true;
	}

	public override void deactivate()
	{
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
		player.GetComponent<weapon_controller>().weapons[5].enabled = false;
		player.GetComponent<weapon_controller>().switchWeapon(-1);
	}
}
