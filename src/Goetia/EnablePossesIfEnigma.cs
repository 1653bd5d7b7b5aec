/*
 * Makes the GoetiaComponent on the same object possessible once the named enigma is recorded in
 * the GameDataManager: at Start if it already is, otherwise when OnEnigmaUpdated reports that
 * name, after which the listener is removed. With no enigma name or no manager, the component
 * disables itself and does nothing.
 */
using UnityEngine;

namespace Goetia
{
	public class EnablePossesIfEnigma : MonoBehaviour {
		
		public string enigma;
		GoetiaComponent goetiaComponent;
		GameDataManager gameDataManager;
		
		// Use this for initialization
		void Start () {
			if (enigma == string.Empty) {
				this.enabled = false;
				return;
			}

			goetiaComponent = this.gameObject.GetComponent<GoetiaComponent>();
			gameDataManager = GameSingleton.Instance.GameDataManager;

			if (gameDataManager == null) {
				this.enabled=false;
				return;
			}

			if (gameDataManager.Enigmas.Contains (enigma)) {
				Enable ();
			} else {
				
				gameDataManager.OnEnigmaUpdated.AddListener (CheckEnigmaUpdated);
			}
		}

		void OnDestroy(){
			if (gameDataManager != null) {
				gameDataManager.OnEnigmaUpdated.RemoveListener (CheckEnigmaUpdated);
			}
		}

		void CheckEnigmaUpdated(string enigmaUpdated){
			if (enigmaUpdated == enigma) {
				Enable();
				gameDataManager.OnEnigmaUpdated.RemoveListener (CheckEnigmaUpdated);
			}
		}

		void Enable () {
			goetiaComponent.isPossessible = true;
		}
	}
}
