/*
 * A zone reveal built on the sigil animation. startAnim hides the sigil, then after a second fades
 * it in to full alpha and waits another second. It then closes the map sigil with the main
 * cutscene name, records the zone and the cutscene, and removes only this component, leaving the
 * sprite in the scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Goetia
{
	public class MapZoneAnimation : MapSigilAnimation {

		public string zoneName;

		void Awake() {
			if (GameSingleton.Instance.GameDataManager.Enigmas.Contains (enigmaName) && GameSingleton.Instance.GameDataManager.CutScenes.Contains (cutsceneName)) {
				// Only this component is removed. coroutineStart is set so that a startAnim call
				// before the removal takes effect cannot start the animation.
				Destroy (this);
				coroutineStart = true;
			}
			sigil = GetComponent<SpriteRenderer>();
		}

		override public void startAnim() {
			//Baisser l'opactié du sigil

			Color color = sigil.color;
			// Alpha is cleared on every call, even when the animation is already running or
			// blocked.
			color.a = 0.0f;
			sigil.color = color;

			if (!coroutineStart) {
				coroutineStart = true;
				StartCoroutine ("animZone");
			}
		}

		IEnumerator animZone() {
			yield return new WaitForSeconds (1.0f);

			Color color;
			// Adding deltaTime each frame fades the sigil in over about one second.
			while (sigil.color.a < 1.0f) {
				color = sigil.color;
				color.a += Time.deltaTime;
				sigil.color = color;
				yield return null;
			}
			color = sigil.color;
			color.a = 1.0f;
			sigil.color = color;

			yield return new WaitForSeconds(1.0f);

			GameSingleton.Instance.closeMapSigil (cutsceneName, idMessage);

			GameSingleton.Instance.GameDataManager.UpdateRooms (zoneName);
			GameSingleton.Instance.GameDataManager.UpdateCutScene (cutsceneName);

			// Removes the component, not the GameObject, so the now fully visible sigil stays.
			Destroy(this);
		}
	}
}
