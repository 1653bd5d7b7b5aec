/*
 * On Start, optionally keeps this object across scene loads, and sets the sorting layer and order
 * of the Renderer on its legacy ParticleEmitter's object.
 */
using UnityEngine;

public class ParticleComponent : MonoBehaviour {
	
	public string sortingLayerName;
	public int order;
	public bool DontDestroy = false;
	
	void Start () {
		if(DontDestroy) {
			DontDestroyOnLoad (transform.gameObject);			
		}
		GetComponent<ParticleEmitter>().GetComponent<Renderer> ().sortingLayerName = sortingLayerName;
		GetComponent<ParticleEmitter>().GetComponent<Renderer> ().sortingOrder = order;
	}
}
