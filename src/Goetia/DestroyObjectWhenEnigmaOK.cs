/*
 * Destroys the object once EnigmaName is recorded. The check runs at Start when
 * tryToDestroyOnStart is set, and in every LateUpdate unless destroyOnlyOnStart is set. A
 * possessed object is released first, and destruction waits until it has no possessor. Just before
 * destroying, it can fire a named enigma object's trigger.
 */
using System.Collections;
using UnityEngine;

namespace Goetia {
	public class DestroyObjectWhenEnigmaOK : MonoBehaviour {

		public string EnigmaName;

		public bool destroyObjectTriggEnigma;
		public string EnigmaNameToTrigger;

		public bool tryToDestroyOnStart;
		public bool destroyOnlyOnStart;
		public bool delayDestroy;

		private GameDataManager manager;
		private bool unpossess;
		private EnigmaComponent enigmaComponentToTrigger;
		private PosessibleComponent posessible;

		private bool isDelayed = false;

		// Use this for initialization
		void Start () {
			GameSingleton gs = GameSingleton.Instance;
			manager = gs.GameDataManager;

			// The enigma object to trigger is looked up once by GameObject name; if none is found,
			// triggering is skipped.
			if(EnigmaNameToTrigger != string.Empty) {
				GameObject temp = GameObject.Find(EnigmaNameToTrigger);
				if(temp != null) {
					enigmaComponentToTrigger = temp.GetComponent<EnigmaComponent>();
				}
			}
			posessible = gameObject.GetComponent<PosessibleComponent>();
			if(tryToDestroyOnStart) {
				tryToDestroy();
			}
		}

		public void tryToDestroy() {
			if(manager.Enigmas.Contains(EnigmaName)) {
				if(posessible != null) {
					// The unpossess flag makes RemovePossessor run only once, and later calls wait
					// for Possessor to become null.
					if(posessible.Possessor != null && !unpossess) {
						unpossess = true;
						posessible.RemovePossessor();
					} else if(posessible.Possessor == null) {
						
						if(destroyObjectTriggEnigma && enigmaComponentToTrigger != null) {
							enigmaComponentToTrigger.activTrigg();
						}
					
						if(delayDestroy) {
							if(!isDelayed) {
								isDelayed = true;
								StartCoroutine("DelayDestroy");
							}
						}
						else
							Destroy(gameObject);
					}
				} else {
					if(destroyObjectTriggEnigma && enigmaComponentToTrigger != null) {
						enigmaComponentToTrigger.activTrigg();
					}

					// Without a possessible, the first call starts the short-delay coroutine; a
					// second call before the coroutine finishes destroys the object at once.
					if(!isDelayed) {
						isDelayed = true;
						StartCoroutine("DelayDestroy");
					}
					else
						Destroy(gameObject);
				}
			}
		}

		IEnumerator DelayDestroy() {
			yield return new WaitForSeconds(0.01f);
			Destroy(gameObject);
		}
		
		// Update is called once per frame
		void LateUpdate () {
			if(!destroyOnlyOnStart)
				tryToDestroy();
		}
	}
}
