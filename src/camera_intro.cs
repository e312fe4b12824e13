/*
 * Hides the cursor and covers the screen with a texture at the current alpha; PlaceActor then
 * hands control to the player object and removes this intro object.
 */
using UnityEngine;

public class camera_intro : MonoBehaviour
{
	public Texture2D blackScreen;
	public GameObject player;
	public float alpha = 1f;

	private void Start()
	{
		Cursor.visible = false;
	}

	private void Update()
	{
	}

	public void PlaceActor()
	{
		player.SetActive(true);
		// Only this object's yaw is copied, so the player starts upright with no pitch or roll.
		player.transform.eulerAngles = new Vector3(0f, base.transform.eulerAngles.y, 0f);
		player.GetComponent<PlayerDiary>().EnableTask(1);
		Object.Destroy(base.gameObject);
	}

	private void OnGUI()
	{
		GUI.color = new Color(1f, 1f, 1f, alpha);
		if (alpha > 0f)
		{
			GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), blackScreen);
		}
	}
}
