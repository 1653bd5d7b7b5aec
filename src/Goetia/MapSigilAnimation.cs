/*
 * Plays a one-time sigil reveal. After startAnim it waits a second, fades the glow sprite in, then
 * fades the glow and the sigil out together. It waits another second, closes the map sigil with
 * the tutorial cutscene and message, records the cutscene, and destroys itself. Awake removes the
 * object right away when both its enigma and its cutscene are already recorded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Goetia
{
	public class MapSigilAnimation : MonoBehaviour {

		public string enigmaName;
		public SpriteRenderer glow;
		
		public string cutsceneName;
		public string cutsceneTutoName;
		public string idMessage;

		protected SpriteRenderer sigil;
		protected GameObject enigma;
		protected bool coroutineStart;

		void Awake() {
			if (GameSingleton.Instance.GameDataManager.Enigmas.Contains (enigmaName) && GameSingleton.Instance.GameDataManager.CutScenes.Contains (cutsceneName)) {
				// Destroy takes effect at the end of the frame, so the line below still runs.
				Destroy (gameObject);
			}
			sigil = GetComponent<SpriteRenderer>();
		}

		virtual public void startAnim() {
			// Guards against starting the coroutine twice if startAnim is called repeatedly.
			if (!coroutineStart) {
				coroutineStart = true;
				StartCoroutine ("animSigil");
			}
		}

		IEnumerator animSigil() {
			yield return new WaitForSeconds (1.0f);
		
			Color color;
			while (glow.color.a < 1.0f) {
				color = glow.color;
				// Adding deltaTime each frame makes the fade last about one second.
				color.a += Time.deltaTime;
				glow.color = color;
				yield return null;
			}
			color = glow.color;
			color.a = 1.0f;
			glow.color = color;

			while (glow.color.a > 0.0f) {
				color = glow.color;
				color.a -= Time.deltaTime;
				glow.color = color;
				// The sigil takes the glow's whole colour, not only its alpha.
				sigil.color = color;
				yield return null;
			}

			yield return new WaitForSeconds(1.0f);

			GameSingleton.Instance.closeMapSigil (cutsceneTutoName, idMessage);
			GameSingleton.Instance.GameDataManager.UpdateCutScene (cutsceneName);
			Destroy (gameObject);
		}

	}
}
