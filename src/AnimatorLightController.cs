/*
 * Dims each light towards a requested intensity and later restores it to the value saved at Start,
 * moving every light by 1/6 per second in its own coroutine.
 */
using UnityEngine;
using System.Collections;

public class AnimatorLightController : MonoBehaviour {

	public Light[] moonlight;
	private float[] lightValue;
	// Use this for initialization
	void Start () {

		lightValue = new float[moonlight.Length];
		for(int i=0;i<moonlight.Length;i++){
			lightValue [i] = moonlight [i].intensity;
		}
	}

	public void changeLightIntensity(float intensity){
		foreach(Light l in moonlight){
			StartCoroutine (changeIntensity (intensity,l));
		}
	}


	public void resetLight(){
		int i=0;
		foreach(Light l in moonlight){
			// lightValue follows the order of moonlight, so i pairs each light with its saved
			// intensity.
			StartCoroutine (resetIntensity (l,lightValue[i]));
			i++;
		}
	}
		

	IEnumerator resetIntensity(Light l, float intensity){
		// Only raises; a light already above its saved value is set to it at once.
		while (l.intensity < intensity) {
			l.intensity += Time.deltaTime / 6;
			yield return null;
		}
		l.intensity = intensity;
		yield return null;
	}

	IEnumerator changeIntensity(float intensity, Light l){
		while (l.intensity > intensity) {
			l.intensity -= Time.deltaTime / 6;
			yield return null;
		}
		l.intensity = intensity;
		yield return null;
	}
}
