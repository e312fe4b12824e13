/*
 * Opening it sets the player's PlayerDiary.opened flag and plays the diaryOpen clip at the
 * player's position.
 */
using UnityEngine;

public class diary : Item
{
	public AudioClip diaryOpen;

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
		player.GetComponent<PlayerDiary>().opened = true;
		// PlayClipAtPoint plays from a temporary source, so the sound does not depend on this item
		// object.
		AudioSource.PlayClipAtPoint(diaryOpen, player.transform.position);
		return true;
	}
}
