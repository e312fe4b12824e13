/*
 * A lift switch. When triggered it plays its own and its first child's sounds, optionally
 * activates spawner, fires the Up or Down animator trigger on lift along with the lift's sound,
 * and calls Deactivate on hg.
 */
using UnityEngine;

public class lab05_lift : Action {
	
	public enum LiftDirection {
		Up,
		Down
	};
	
	public GameObject lift;
	public Hightlighter hg;
	
	public LiftDirection direction = LiftDirection.Down;
	
	public bool enableSpawner = false;
	public GameObject spawner;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public override void onTrigger() {
		if (GetComponent<AudioSource>() != null) {
			GetComponent<AudioSource>().Play();
			transform.GetChild(0).GetComponent<AudioSource>().Play();
		}
		if (enableSpawner) {
			spawner.SetActive(true);
		}
		if (direction == LiftDirection.Down) {
			lift.GetComponent<Animator>().SetTrigger("Down");
		} else {
			lift.GetComponent<Animator>().SetTrigger("Up");
		}
		lift.GetComponent<AudioSource>().Play();
		hg.Deactivate();
		// Only this component is removed, not its object, so this switch's onTrigger is gone after
		// one use.
		Destroy(this);
	}
}
