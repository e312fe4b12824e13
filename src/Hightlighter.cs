/*
 * Makes an object and its descendants glow yellow by turning on emission on every MeshRenderer
 * material found under it and then pulsing the emission colour each physics step. Start collects
 * the renderers once; FixedUpdate then rewrites emission on their materials, and Deactivate sets
 * emission to black and removes the component.
 */
using UnityEngine;
using System.Collections.Generic;

public class Hightlighter : MonoBehaviour {

	[HideInInspector]
	public float maxBright = 1;
	List<Material> materials;
	List<MeshRenderer> renderers;

	// Use this for initialization
	void Start () {
		materials = new List<Material>();
		renderers = new List<MeshRenderer>();
		
		FindMaterials(this.transform);
	}

	/// <summary>
	/// Walks the transform hierarchy depth-first, switching each found material to realtime
	/// emissive with the _EMISSION keyword enabled and recording its renderer.
	/// </summary>
	void FindMaterials(Transform chld) {
		MeshRenderer[] rs = chld.GetComponents<MeshRenderer>();
		foreach (MeshRenderer m in rs) {
			renderers.Add(m);
			foreach (Material n in m.materials) {
				n.globalIlluminationFlags = MaterialGlobalIlluminationFlags.RealtimeEmissive;
				n.EnableKeyword("_EMISSION");
				materials.Add(n);
			}
		}
		for (int i = 0; i < chld.childCount; i++) {
			Transform _chld = chld.GetChild(i);
			rs = _chld.GetComponents<MeshRenderer>();
			foreach (MeshRenderer m in rs) {
				renderers.Add(m);
				foreach (Material n in m.materials) {
					n.globalIlluminationFlags = MaterialGlobalIlluminationFlags.RealtimeEmissive;
					n.EnableKeyword("_EMISSION");
					materials.Add(n);
				}
			}
			FindMaterials(_chld);
		}
	}

	float ems;
	
	void FixedUpdate () {
		// PingPong makes ems rise from 0 to 0.5 over one second of game time and fall back over
		// the next, a two-second cycle.
		ems = Mathf.PingPong(Time.time/2, 0.5f);
		
		Color b0 = Color.yellow*maxBright;
		Color b = b0 * ems;
		// Alpha is forced on regardless of ems, so only the RGB of the emission pulses.
		b.a = 255;
		
		foreach (MeshRenderer m in renderers) {
				foreach (Material n in m.materials) {
					n.SetFloat("_EmissionScaleUI", 1);
					n.SetColor("_EmissionColor", b);
					n.SetColor("_Color", Color.white);
				}
		}
	}

	/// <summary>
	/// Blanks the glow with a zero-intensity colour before destroying the component, so the
	/// materials do not keep the last pulsed emission.
	/// </summary>
	public void Deactivate() {
		ems = 0;
		
		Color b0 = Color.yellow;
		Color b = b0 * ems;
		b.a = 255;
		
		foreach (MeshRenderer m in renderers) {
				foreach (Material n in m.materials) {
					n.SetFloat("_EmissionScaleUI", 1);
					n.SetColor("_EmissionColor", b);
					n.SetColor("_Color", Color.white);
				}
		}
		
		Destroy(this);
	}
}
