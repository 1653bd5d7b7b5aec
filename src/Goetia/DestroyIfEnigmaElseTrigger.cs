/*
 * At start, removes the object if its enigma is already recorded; otherwise it passes the enigma
 * to UpdateEnigma and keeps the object.
 */
namespace Goetia {
	using UnityEngine;
	
	public class DestroyIfEnigmaElseTrigger : MonoBehaviour{
		public string enigma;
		
		void Start() {
			GameSingleton gs = GameSingleton.Instance;
			GameDataManager gdm = gs.GameDataManager;
			if (gdm.Enigmas.Contains (enigma)) {
				Destroy (gameObject);
			} else {
				gdm.UpdateEnigma(enigma);
			}
		}
	}
}
