/*
 * Eating it adds the hp and fullness fields to the player. With the defaults, hp rises by 10 and
 * fulness by 30.
 */
using UnityEngine;

public class candy : Item
{
	public int hp = 10;

	public int fullness = 30;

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
		// The int field is added to PlayerController.hp as it stands, with no cap in this method.
		player.GetComponent<PlayerController>().hp += hp;
		player.GetComponent<PlayerController>().fulness += fullness;
		return true;
	}
}
