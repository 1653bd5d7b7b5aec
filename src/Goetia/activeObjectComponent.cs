/*
 * Shows or hides objectsToActivate each frame by whether an enigma is solved. If an
 * EnigmaComponent named enigmaName was found at Start, activation reads its trigger flag;
 * otherwise the saved enigma list in GameDataManager decides. inverseEnigma flips the condition,
 * inverse flips the state applied, onlyFirstActivation limits activation to the enigma's first
 * activation, and doNothingIfEnigmaIsNotTrigger leaves objects alone when the condition fails.
 * Objects whose MessageBoxComponent box is open are not switched.
 */
using UnityEngine;
using System;

namespace Goetia
{

	public class activeObjectComponent : MonoBehaviour
	{
		public GameObject[] objectsToActivate;
		public string enigmaName;
		public bool inverseEnigma;
		public bool inverse;
		public bool onlyFirstActivation;
		public bool doNothingIfEnigmaIsNotTrigger;

		private EnigmaComponent enigma;

		// Use this for initialization
		void Start ()
		{
			GameObject go = GameObject.Find (enigmaName);
			if (go != null) {
				enigma = go.GetComponent<EnigmaComponent> ();
			}
		}
	
		// Update is called once per frame
		void Update ()
		{
			GameSingleton gs = GameSingleton.Instance;
			GameDataManager manager = null;
			if (gs != null) {
				manager = gs.GameDataManager;
			}
			if (enigma != null) {
				activation ();
			} else {
				// XOR binds tighter than &&, so with inverseEnigma the objects activate when the
				// name is absent; with onlyFirstActivation set this branch never activates.
				if (manager.Enigmas.Contains (enigmaName) ^ inverseEnigma && !onlyFirstActivation) {
					foreach (GameObject actO in objectsToActivate) {
						if (actO != null) {
							MessageBoxComponent mbc = actO.GetComponent<MessageBoxComponent> ();
							if (mbc != null) {
								if (!mbc.BoxOn) {
									actO.SetActive (!inverse);
								}
							} else {
								actO.SetActive (!inverse);
							}
						}
					}
				} else {
					if (!doNothingIfEnigmaIsNotTrigger) {
						foreach (GameObject actO in objectsToActivate) {
							if (actO != null) {
								actO.SetActive (inverse);
							}
						}
					}
				}
			}
		}

		private void activation ()
		{
			if (enigma.trigger ^ inverseEnigma) {
				// Example: trigger true, inverseEnigma false, onlyFirstActivation true and
				// firstActivation false go to the else branch, which sets objects to inverse
				// unless doNothingIfEnigmaIsNotTrigger.
				if (!onlyFirstActivation || (onlyFirstActivation && enigma.firstActivation)) {
					foreach (GameObject actO in objectsToActivate) {
						if (actO != null) {
							MessageBoxComponent mbc = actO.GetComponent<MessageBoxComponent> ();
							if (mbc != null) {
								if (!mbc.BoxOn) {
									actO.SetActive (!inverse);
								}
							} else {
								actO.SetActive (!inverse);
							}
						}
					}
				} else {
					if (!doNothingIfEnigmaIsNotTrigger) {
						foreach (GameObject actO in objectsToActivate) {
							if (actO != null) {
								actO.SetActive (inverse);
							}
						}
					}
				}
			} else {
				if (!doNothingIfEnigmaIsNotTrigger) {
					foreach (GameObject actO in objectsToActivate) {
						if (actO != null) {
							actO.SetActive (inverse);
						}
					}
				}
			}
		}
	}
}
