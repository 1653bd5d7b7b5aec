/*
 * Plays the map sigil animation for zoneId after the given enigma is saved as solved, as long as
 * CutsceneName is not yet recorded. Start removes the component if both are already saved. Update
 * waits until no UI is showing, hides the HUD and starts delayAnimSigil. The coroutine waits for
 * nbMessage message boxes to open and close, calls showMapAnimSigil and then destroys the
 * component. directCutscene is set when the enigma was already solved at Start, and it skips the
 * message wait.
 */
using System.Collections;

using UnityEngine;

namespace Goetia
{

	public class EnigmaSpawnMapSigil : MonoBehaviour
	{
		public EnigmaComponent enigma;
		public int zoneId;
		public int nbMessage = 1;
		public string CutsceneName;

		protected bool directCutscene = false;
		protected MessageBoxComponent messBox;
		/// <summary>
		/// Stops the coroutine from starting twice; these protected fields are shared with the
		/// subclass.
		/// </summary>
		protected bool isStarted = false;

		private void Start ()
		{
			//Init
			messBox = GetComponent<MessageBoxComponent> ();

			//Tests
			if (GameSingleton.Instance.GameDataManager.Enigmas.Contains (enigma.name)
				&& GameSingleton.Instance.GameDataManager.CutScenes.Contains (CutsceneName)) {
				Destroy (this);
			}

			if(GameSingleton.Instance.GameDataManager.Enigmas.Contains(enigma.name)) {
				directCutscene = true;

			}
		}

		/*
        * Wait ShowHUD = false
        */
		private void Update ()
		{

			if (!GameSingleton.Instance.UiIsOn ()) {
				if (GameSingleton.Instance.GameDataManager.Enigmas.Contains (enigma.name)) {
					if (!isStarted
						&& !GameSingleton.Instance.GameDataManager.CutScenes.Contains (CutsceneName)) {

						GameSingleton.Instance.disableHUD = true;
						isStarted = true;
						StartCoroutine ("delayAnimSigil");
					}
				}
			}
		}

		/*
     * Active map sigil
     */
		private IEnumerator delayAnimSigil ()
		{
			yield return new WaitForSeconds (0.2f);

			int n = 0;
			bool boxOpen = false;
			// A message counts once a MessageBox-tagged object has appeared and then gone, checked
			// once per frame; nbMessage 2 needs two such cycles.
			while (nbMessage > n && directCutscene != true) {

				GameObject messBox = GameObject.FindGameObjectWithTag ("MessageBox");
				if (messBox != null && boxOpen == false) {
					boxOpen = true;
				} else if (boxOpen == true && messBox == null) {
					boxOpen = false;
					n++;
				}

				yield return null;
			}

			yield return new WaitForSeconds (0.4f);

			GameSingleton.Instance.showMapAnimSigil (zoneId);

			Destroy (this);
			yield return null;
		}
	}

}
