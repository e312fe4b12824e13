/*
 * Registers as the player's helmetItem on activation and clears it on deactivation. The player is
 * looked up by tag on each call.
 */
using UnityEngine;

public class helmet_1 : Armor
{
	private void Awake()
	{
		// The object is detached first because DontDestroyOnLoad keeps only root objects.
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
		player.helmetItem = this;
		return true;
	}

	public override void deactivate()
	{
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
		player.helmetItem = null;
	}
}
