/*
 * Holds a material's alpha at 0 at Start and on destroy, and FadeIn raises it to 1 over about one
 * second.
 */
using UnityEngine;
using System.Collections;

public class ColorFadeAnimator : MonoBehaviour {

	public Material ColorToFade;
	// Use this for initialization
	void Start () {
		Color c= ColorToFade.color;
		c.a = 0;
		ColorToFade.color = c;
	}

	IEnumerator FadeIn(){
		Color c= ColorToFade.color;
		while(c.a<1){
			c.a += Time.deltaTime;
			ColorToFade.color = c;
			yield return null;
		}
		c.a = 1;
		ColorToFade.color = c;
		yield return null;
	}

	void OnDestroy(){
		Color c = ColorToFade.color;
		c.a = 0;
		ColorToFade.color = c;
	}
}
