/*
 * When a collider named torchsName enters, deactivates every object its parent
 * activeObjectComponent lists. It then deletes that component's enigma from the game data,
 * provided a GameSingleton and its manager exist.
 */
using UnityEngine;

namespace Goetia
{
	public class DisableTorchsFire : MonoBehaviour {

		public string torchsName = "TorchCollider";

		void OnTriggerEnter2D(Collider2D collider)
		{
			if(collider.gameObject.name == torchsName) {
				activeObjectComponent activeObj = collider.gameObject.GetComponentInParent<activeObjectComponent>();
				foreach(GameObject go in activeObj.objectsToActivate) {
					go.SetActive(false);
				}
				GameSingleton helper = GameSingleton.Instance;
				GameDataManager manager = null;
				if (helper != null) {
					manager = helper.GameDataManager;
				}

				if (manager != null){
					manager.DeleteEnigma(activeObj.enigmaName);
				}
			}
		}
	}
}
