/*
 * Throwable ammo that unlocks weapon slot 7 and links itself through grenadeAsoc rather than
 * itemAsoc. The object persists across scene loads.
 */
using UnityEngine;

public class grenade : Ammo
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
		player.GetComponent<weapon_controller>().weapons[7].enabled = true;
		player.GetComponent<weapon_controller>().weapons[7].grenadeAsoc = this;
		// clipSize is forced to 1 on every activation, so the slot holds a single grenade whatever
		// it held before.
		player.GetComponent<weapon_controller>().weapons[7].clipSize = 1;
		if (switching)
		{
			player.GetComponent<weapon_controller>().switchWeapon(7);
		}
		return true;
	}

	public override void deactivate()
	{
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
		// Deactivation only disables the slot and passes -1 to switchWeapon. grenadeAsoc keeps
		// pointing here.
		player.GetComponent<weapon_controller>().weapons[7].enabled = false;
		player.GetComponent<weapon_controller>().switchWeapon(-1);
	}
}
