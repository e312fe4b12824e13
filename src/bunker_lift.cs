/*
 * Carries the player on a lift. start blocks the area and makes Update pin the player's height to
 * the LiftPlayerPos object every frame, and stop releases both.
 */
using UnityEngine;

public class bunker_lift : MonoBehaviour
{
	public bool work;
	public GameObject block;

	private void Start()
	{
	}

	public void start()
	{
		block.SetActive(true);
		GameObject gameObject = GameObject.Find("LiftPlayerPos");
		// Each start call raises the marker by 0.12 and stop never lowers it, so two starts leave
		// it 0.24 higher.
		gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 0.12f, gameObject.transform.position.z);
		GameObject.FindGameObjectWithTag("Player").GetComponent<FirstPersonController>().m_UseHeadBob = false;
		work = true;
	}

	public void stop()
	{
		block.SetActive(false);
		GameObject.FindGameObjectWithTag("Player").GetComponent<FirstPersonController>().m_UseHeadBob = true;
		work = false;
	}

	private void Update()
	{
		if (work)
		{
			GameObject gameObject = GameObject.FindGameObjectWithTag("Player");
			GameObject gameObject2 = GameObject.Find("LiftPlayerPos");
			// Only y is copied, so the player keeps their own x and z while riding.
			gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject2.transform.position.y, gameObject.transform.position.z);
		}
	}

	public void playClip(AudioClip clip)
	{
		GetComponent<AudioSource>().clip = clip;
		GetComponent<AudioSource>().Play();
	}
}
