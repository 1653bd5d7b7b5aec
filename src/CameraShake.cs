/*
 * Shakes the main camera sideways every frame while a shake is active. EndShake puts the camera
 * back at the position saved when the shake began.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {

	private float intensity = 10f;
	
	private Camera mainCam;
	private Vector3 camInitPos;
	
	private bool startShake = false;
    private float direction = 1;
	
	// Use this for initialization
	void Start () {
		mainCam = Camera.main;
		
	}
	
	// Update is called once per frame
	void Update () {
		if(startShake) {
            // The Perlin value lies in 0..1 and its sign flips every frame, so the camera jitters
            // left and right.
            float offset = Mathf.PerlinNoise(Time.time * intensity, 0) * direction;
            direction *= -1;

            Vector3 dest = new Vector3(offset, 0, 0);
            Vector3 velocity = new Vector3();
			
			mainCam.transform.position = Vector3.SmoothDamp(mainCam.transform.position, mainCam.transform.position + dest, ref velocity, 0.1f);
		}
	}

    public void StartShake(float intensity) {
		if(!startShake) {
        	// Only the first StartShake saves the rest position, so repeated calls still return
        	// the camera to where it began.
        	camInitPos = mainCam.transform.position;
		}
        startShake = true;
		this.intensity = intensity;
    }

    public void EndShake() {
		startShake = false;
		mainCam.transform.position = camInitPos;
    }
}
