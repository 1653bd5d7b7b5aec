/*
 * Fades spotlights up to intensity 2 while turning each about the vertical axis at 30 degrees per
 * second, then StopSpinning fades them to 0 and destroys their GameObjects. Coroutines are kept in
 * lists so they can be stopped later: the fade-ins when fading out begins, the spins when the
 * first light reaches 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AnimatorMalphasLight : MonoBehaviour {

	public Light[] spotLights;
	private List<Coroutine> coroutinesSpinning;
	private List<Coroutine> coroutinesIntensity;
	private float intensity = 2f;
	private bool isDestroying;
	// Use this for initialization
	void Start () {
		// Both lists are made here, so startSpinning needs Start to have run first.
		coroutinesSpinning = new List<Coroutine> ();
		coroutinesIntensity = new List<Coroutine> ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void startSpinning(){
		foreach(Light l in spotLights){
			// The fade-ins are kept so that StopSpinning stops them before fading out.
			coroutinesIntensity.Add(StartCoroutine (coroutineIntensity(l)));
			// Spin coroutines are kept, since destroyLight stops them as a group.
			coroutinesSpinning.Add(StartCoroutine (coroutineSpinning(l)));
		}
	}

	public void StopSpinning(){
		foreach(Coroutine c in coroutinesIntensity){
			StopCoroutine (c);
		}
		coroutinesIntensity.Clear ();
		foreach (Light l in spotLights) {
			StartCoroutine (coroutineFadeintensity (l));
		}
	}

	IEnumerator coroutineFadeintensity(Light l){
		while(l.intensity>0){
			l.intensity -= Time.deltaTime;
			yield return null;
		}
		l.intensity = 0;
		destroyLight (l);
		yield return null;
	
	
	}

	void destroyLight(Light l){
		// The flag lets the first light that reaches 0 stop every spin coroutine, while later
		// lights only have their GameObject destroyed.
		if (!isDestroying) {
			isDestroying = true;
			foreach(Coroutine c in coroutinesSpinning){
				StopCoroutine (c);
			}
			coroutinesSpinning.Clear ();
		}
		Destroy (l.gameObject);
	}




	IEnumerator coroutineIntensity(Light l){
		while(l.intensity<intensity){
			l.intensity += Time.deltaTime;
			yield return null;
		}
		l.intensity = intensity;
		yield return null;
	}


	IEnumerator coroutineSpinning(Light l){
		while(true){
			l.transform.Rotate (Vector3.down * Time.deltaTime*30f);
			yield return null;
		}
	}
}
