/*
 * Makes a light flicker like a candle. In FixedUpdate its intensity climbs by pas to a random peak
 * between limitBas and limitHaut, then falls to minIntens, and the child particle system's start
 * speed is switched at each turn. Start can spawn a halo from Resources and can begin a fade-in
 * from zero that runs before any flicker.
 */
using UnityEngine;

public class CanddleComponent : MonoBehaviour {

	public float limitBas;
	public float limitHaut;
	public float pas;
	public float minIntens;

	public float ampliFlammeBas;
	public float ampliFlammeHaut;

	public bool dontFollowParentRotation;

	private Light canddleLight;
	private bool newCycle;
	private float limitRand;

	private ParticleSystem particles;

	public bool renderHaloWithoutFlame;
	public bool fadeIn;

	private GameObject halo;
	public string haloPath = "Prefabs/graphic/nature/halo";

	// Use this for initialization
	void Start () {
		// Récupère la référence du script de lumière
		canddleLight = GetComponent<Light>();
		newCycle = true;
		limitRand = Random.Range (limitBas, limitHaut);
		
		particles = gameObject.GetComponentInChildren<ParticleSystem>();
		if(particles != null) {
			// A halo is spawned when a flame particle system exists, placed at that system's local
			// position; otherwise it is spawned only when renderHaloWithoutFlame is set, at the
			// centre.
			halo = (GameObject)Instantiate(Resources.Load(haloPath));
			halo.transform.parent = transform;
			halo.transform.localPosition = particles.transform.localPosition;
		} else if(renderHaloWithoutFlame) {
			halo = (GameObject)Instantiate(Resources.Load(haloPath));
			halo.transform.parent = transform;
			halo.transform.localPosition = Vector3.zero;
		}

		if(fadeIn) {
			canddleLight.intensity = 0;
		}
	}
	
	void FixedUpdate () {

		if(fadeIn) {
			// The fade-in raises intensity by elapsed time until it reaches limitHaut, and it
			// skips both the flicker and the rotation work until then.
			if(canddleLight.intensity < limitHaut) {
				canddleLight.intensity += Time.deltaTime;
			} else {
				fadeIn = false;
			}
			return;
		}
		
		if(dontFollowParentRotation) {
			Quaternion myQuat = transform.localRotation;
			// Sets the local z angle to minus the parent's local z angle, which cancels the
			// parent's tilt; this requires a parent.
			myQuat.eulerAngles = new Vector3( myQuat.eulerAngles.x, myQuat.eulerAngles.y, -transform.parent.localRotation.eulerAngles.z);
			transform.localRotation = myQuat;
		}
		

		// If it's a new cycle for the randomized flame
		if (newCycle) {
			if (canddleLight.intensity < limitRand) {
				canddleLight.intensity +=pas;

			} else {
				if(particles != null) particles.startSpeed = ampliFlammeBas;
				newCycle = false;
			}

		} else {
			if (canddleLight.intensity > minIntens) {
				canddleLight.intensity -=pas;

			} else {
				if(particles != null) particles.startSpeed = ampliFlammeHaut;
				limitRand = Random.Range (limitBas, limitHaut);
				newCycle = true;
			}
		}
	}
}
