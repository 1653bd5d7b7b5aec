/*
 * Makes this particle system copy its parent's start size once at Start and follow the parent's
 * emission rate every frame.
 */
using UnityEngine;

public class ParticleFeatherSonComponent : MonoBehaviour {

	public ParticleSystem parent;
	ParticleSystem me;

	void Start () {
		me = GetComponent<ParticleSystem> ();
		me.startSize = parent.startSize;
	}
	
	void Update () {
		if (me.emissionRate != parent.emissionRate) {
			me.emissionRate = parent.emissionRate;
		}
	}
}
