/*
 * Shows one of two stored texts in the player's PlayerDiary. The choice depends on the saved
 * Language preference.
 */
using UnityEngine;

public class note : Item
{
	[Multiline]
	public string note_text = string.Empty;

	[Multiline]
	public string note_text_en = string.Empty;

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
		string text = note_text;
		// A missing key reads as 0, so the English field is the default. Any other stored value
		// picks note_text.
		if (PlayerPrefs.GetInt("Language", 0) == 0)
		{
			text = note_text_en;
		}
		GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerDiary>().showNote(text);
		return true;
	}
}
