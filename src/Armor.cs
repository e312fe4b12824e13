/*
 * Armour base with strength and reliability values, both 10 by default.
 */
using UnityEngine;

public class Armor : Item
{
	public float armorStrength = 10f;

	public float armorReliability = 10f;

	private void Start()
	{
	}

	private void Update()
	{
	}
}
