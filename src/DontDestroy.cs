/*
 * Calls DontDestroyOnLoad in Awake so this object survives scene loads.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour {

	void Awake(){
		DontDestroyOnLoad (gameObject);
	}
	void Start () {
	
	}
	
	void Update () {
	
	}
}
