/*
 * Ammunition item holding an ammoType and a size, 14 by default. It persists across scene loads.
 */
using UnityEngine;

public class Ammo : Item
{
	public AmmoType ammoType;

	public int size = 14;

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
}
