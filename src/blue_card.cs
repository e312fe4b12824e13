/*
 * Keycard item with no activate override. It only detaches and persists across scene loads.
 */
using UnityEngine;

public class blue_card : Item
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
}
