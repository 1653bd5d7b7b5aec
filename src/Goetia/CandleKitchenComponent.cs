/*
 * Once the enigma on this object is triggered, fades the red channel of the particle systems under
 * lights, and of the moonlight, down to color's red, and fades in the Name sprite. If the enigma
 * is already triggered at Start, the moonlight takes color at once.
 */
using UnityEngine;

namespace Goetia
{
	public class CandleKitchenComponent : MonoBehaviour {

		public GameObject lights;
		public GameObject Name;
		public Color color;

		private EnigmaComponent enigma;
		private Light ambiantLight;
		private SpriteRenderer rendererName;

		private bool isRightColor;

		private ParticleSystem[] systems;

		// Use this for initialization
		void Start () {
			enigma = gameObject.GetComponent<EnigmaComponent>();
			ambiantLight = GameObject.Find("moonlight").GetComponent<Light>();
			rendererName = Name.GetComponent<SpriteRenderer>();

			if(enigma.trigger == true) {
				ambiantLight.color = color;
				isRightColor = true;
			}

			systems = lights.GetComponentsInChildren<ParticleSystem>();

		}

		// Update is called once per frame
		void Update () {
			
			if(enigma.trigger == true) {
				foreach(ParticleSystem system in systems) {
					// Only red is lowered, at half a unit per second; green and blue keep their
					// values and alpha is forced to 1.
					if(system.startColor.r > color.r) {
						system.startColor = new Color(system.startColor.r - Time.deltaTime/2, system.startColor.g, system.startColor.b, 1);
					}
				}

				if(isRightColor == false) {
					if(ambiantLight.color.r > color.r) {
						ambiantLight.color = new Color(ambiantLight.color.r - Time.deltaTime/2, ambiantLight.color.g, ambiantLight.color.b, 1);
					} else {
						isRightColor = true;
					}
				}

				if(rendererName.color.a < 1) {
					rendererName.color = new Color(1, 1, 1, rendererName.color.a + Time.deltaTime/2);
				}
			}


		}
	}
}
