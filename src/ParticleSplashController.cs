/*
 * Moves an object between its start position and openPos: openParticle eases it toward openPos,
 * and closeParticle slides it back over two seconds. Each call takes effect only when the object
 * is not already in that state.
 */
using UnityEngine;

public class ParticleSplashController : MonoBehaviour {

	public Vector3 openPos;
	Vector3 lastOpenPos;
	bool open;
	bool close;
	Vector3 initPos;
	float timer;

	// Use this for initialization
	void Start () {
		initPos = this.transform.position;
	}
	
	// Update is called once per frame
	void Update () {

		if (open) {
			Vector3 velocity = new Vector3();
			// Smooth time is 0.5 seconds, as set by openParticle.
			this.transform.position = Vector3.SmoothDamp (this.transform.position, openPos, ref velocity, timer);
		} else if (close) {
			// timer grows by half the frame time, so the slide from lastOpenPos to initPos ends
			// after two seconds; Lerp clamps values beyond 1.
			this.transform.position = Vector3.Lerp(lastOpenPos, initPos, timer);
			timer += Time.deltaTime/2;
		}

	}

	public void openParticle(){
		if (!open) {
			open = true;
			close = false;
			timer = 0.5f;
		}
	}

	public void closeParticle(){
		if (!close) {
			lastOpenPos = this.transform.position;
			close = true;
			open = false;
			timer = 0;
		}
	}
}
