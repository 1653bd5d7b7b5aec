/*
 * Ramps camera image effects in and out: startAberation raises axial aberration and blur distance
 * towards 5 and noise towards 0.4, while stopAberation lowers them back to 0, with each field
 * changed a little every frame by its own coroutine. Each public method first stops the opposite
 * coroutines, so a rising and a falling loop never run on one field.
 */
using UnityEngine;
using System.Collections;

public class AnimatorChromaticEffect : MonoBehaviour {

	public UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration vignette;
	public UnityStandardAssets.ImageEffects.NoiseAndGrain noise;


	public void startAberation(){
		// When nothing was assigned in the Inspector, the effects are taken from the main camera.
		if (noise == null) {
			noise = Camera.main.GetComponent<UnityStandardAssets.ImageEffects.NoiseAndGrain> ();
		}
		if (vignette == null) {
			vignette = Camera.main.GetComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration> ();
		}
		// Started by name so stopAberation can stop them by the same strings; renaming a coroutine
		// means changing both. The ramps down must stop first, as in stopAberation.
		StopCoroutine ("StopAberationAxial");
		StopCoroutine ("StopAberationBlur");
		StopCoroutine ("StopNoise");
		StartCoroutine ("StartAberationAxial");
		StartCoroutine ("StartAberationBlur");
		StartCoroutine ("StartNoise");
	}

	public void stopAberation(){
		
		StopCoroutine ("StartAberationAxial");
		StopCoroutine ("StartAberationBlur");
		StopCoroutine ("StartNoise");



		StartCoroutine ("StopAberationAxial");
		StartCoroutine ("StopAberationBlur");
		StartCoroutine ("StopNoise");
	}

	IEnumerator StartAberationAxial(){
		while(vignette.axialAberration <5){
			// At 2 per second the rise from 0 to 5 takes about 2.5 seconds, and the last frame can
			// overshoot 5 slightly.
			vignette.axialAberration += Time.deltaTime*2;
			yield return null;
		}
	}

	IEnumerator StartNoise(){
		while(noise.intensityMultiplier <0.4f){
			noise.intensityMultiplier += Time.deltaTime/10;
			yield return null;
		}
	}
	IEnumerator StopNoise(){
		while(noise.intensityMultiplier >0){
			noise.intensityMultiplier -= Time.deltaTime/10;
			yield return null;
		}
	}

	IEnumerator StartAberationBlur(){
		while(vignette.blurDistance <5){
			vignette.blurDistance += Time.deltaTime*2;
			yield return null;
		}
	}

	IEnumerator StopAberationAxial(){
		while(vignette.axialAberration >0){
			// At 1 per second the fall from 5 takes about 5 seconds and may end just below 0.
			vignette.axialAberration-= Time.deltaTime;
			yield return null;
		}
	}

	IEnumerator StopAberationBlur(){
		while(vignette.blurDistance >0){
			vignette.blurDistance -= Time.deltaTime;
			yield return null;
		}
	}
}
