/*
 * Shows a splash picture loaded from a JPEG in an fsdata folder beside the data folder, but only
 * the first time, as recorded by the ShowLogo preference. On later runs, or if reading the file
 * throws, control goes straight to StartGame. StartGame activates the fade and sound objects and
 * destroys the image object.
 */
using UnityEngine;
using System.IO;

public class splash_screen : MonoBehaviour 
{
	public GameObject image;
	public GameObject fade;
	public GameObject sound;


	// Use this for initialization
	void Start () 
	{
		try
		{
			Texture2D splash = new Texture2D(2, 2, TextureFormat.ARGB32, false);
			byte[] data = File.ReadAllBytes(Application.dataPath + "/../fsdata/splash2.jpg");
			splash.LoadImage(data);
			
			Sprite sprite = Sprite.Create(splash, new Rect(0,0, splash.width, splash.height), new Vector2(splash.width / 2, splash.height / 2));
			GetComponent<UnityEngine.UI.Image>().sprite = sprite;		

			if(PlayerPrefs.GetInt("ShowLogo", 0) == 0)
			{
				PlayerPrefs.SetInt("ShowLogo", 1);
			}
			else
			{
				throw new System.Exception();
			}
		}
		catch(System.Exception)
		{
			StartGame();
		}
	}
	
	// Update is called once per frame
	void Update () 
	{	
	}

	public void StartGame()
	{
		fade.GetComponent<UnityEngine.UI.Image>().color = new Color(0,0,0, 1.5f);
		fade.SetActive(true);
		sound.SetActive(true);
		Destroy(image);
		
	}
}
