/*
 * Using it adds 10 to hp and refills energy to maxEnergy, whatever energy was before.
 */
using UnityEngine;

public class canteen : Item
{
	private void Awake()
	{
		base.transform.SetParent(null);
		Object.DontDestroyOnLoad(base.gameObject);
	}

	public override bool activate(bool switching = true)
	{
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
		player.GetComponent<PlayerController>().hp += 10f;
		// Energy is assigned rather than added, so it lands at exactly maxEnergy.
		player.GetComponent<PlayerController>().energy = player.GetComponent<PlayerController>().maxEnergy;
		return true;
	}
}
