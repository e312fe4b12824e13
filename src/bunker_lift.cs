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
		GameObject liftPlayerPos = GameObject.Find("LiftPlayerPos");
		// Each start call raises the marker by 0.12 and stop never lowers it, so two starts leave
		// it 0.24 higher.
		liftPlayerPos.transform.position = new Vector3(liftPlayerPos.transform.position.x, liftPlayerPos.transform.position.y + 0.12f, liftPlayerPos.transform.position.z);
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
			GameObject player = GameObject.FindGameObjectWithTag("Player");
			GameObject liftPlayerPos = GameObject.Find("LiftPlayerPos");
			// Only y is copied, so the player keeps their own x and z while riding.
			player.transform.position = new Vector3(player.transform.position.x, liftPlayerPos.transform.position.y, player.transform.position.z);
		}
	}

	public void playClip(AudioClip clip)
	{
		GetComponent<AudioSource>().clip = clip;
		GetComponent<AudioSource>().Play();
	}
}
