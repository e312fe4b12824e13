/*
 * Runs a lift scene driven by outside calls. start blocks the area and can pin the player's height
 * to LiftPlayerPos, the door methods fire Animator triggers, clips play once or looped on one
 * shared AudioSource, and a spawner can be switched off.
 */
using UnityEngine;

public class lab05_lift_scenario : MonoBehaviour
{
	public bool work;
	public GameObject block;
	public Animator door;
	public GameObject spawner;

	private void Start()
	{
	}

	public void start(string lockPlayer)
	{
		block.SetActive(true);
		// Only the exact string "y" locks the player. Any other value still shows the block and
		// turns off head bob, but leaves work false.
		if (lockPlayer == "y")
		{
			GameObject liftPlayerPos = GameObject.Find("LiftPlayerPos");
			liftPlayerPos.transform.position = new Vector3(liftPlayerPos.transform.position.x, liftPlayerPos.transform.position.y + 0.12f, liftPlayerPos.transform.position.z);
			work = true;
		}
		GameObject.FindGameObjectWithTag("Player").GetComponent<FirstPersonController>().m_UseHeadBob = false;
	}

	public void stop()
	{
		block.SetActive(false);
		GameObject.FindGameObjectWithTag("Player").GetComponent<FirstPersonController>().m_UseHeadBob = true;
		// work is cleared here even when start never set it.
		work = false;
	}

	public void openDoor()
	{
		door.SetTrigger("Open");
	}

	public void closeDoor()
	{
		door.SetTrigger("Close");
	}

	private void Update()
	{
		if (work)
		{
			GameObject player = GameObject.FindGameObjectWithTag("Player");
			GameObject liftPlayerPos = GameObject.Find("LiftPlayerPos");
			player.transform.position = new Vector3(player.transform.position.x, liftPlayerPos.transform.position.y, player.transform.position.z);
		}
	}

	public void playClip(AudioClip clip)
	{
		// loop is reset here because playClipLoop leaves it on for the same source.
		GetComponent<AudioSource>().loop = false;
		GetComponent<AudioSource>().clip = clip;
		GetComponent<AudioSource>().Play();
	}

	public void playClipLoop(AudioClip clip)
	{
		GetComponent<AudioSource>().loop = true;
		GetComponent<AudioSource>().clip = clip;
		GetComponent<AudioSource>().Play();
	}

	public void disableSpawner()
	{
		spawner.SetActive(false);
	}
}
