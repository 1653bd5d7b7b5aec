/*
 * Shows a tutorial box instead of the map sigil. It reuses the inherited Start and fields, but its
 * own Update neither waits for the UI nor hides the HUD. After the same message-box wait it shows
 * the box through DisplayTutoBox on Canvas_UI and records CutsceneName so the box is not shown
 * again.
 */
using System.Collections;

using UnityEngine;

namespace Goetia
{

	public class EnigmaSpawnMapTutoBox : EnigmaSpawnMapSigil
	{

		public string idTutoBox;

		private void Update ()
		{
			if (GameSingleton.Instance.GameDataManager.Enigmas.Contains (enigma.name)) {
				if (!isStarted
					&& !GameSingleton.Instance.GameDataManager.CutScenes.Contains (CutsceneName)) {

					isStarted = true;
					StartCoroutine ("delayTutoBox");
				}
			}
		}

		private IEnumerator delayTutoBox ()
		{
			yield return new WaitForSeconds (0.2f);

			int n = 0;
			bool boxOpen = false;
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

			// Checked again because the cutscene may have been recorded during the wait.
			if (!GameSingleton.Instance.GameDataManager.CutScenes.Contains (CutsceneName)) {
				GameObject.Find ("Canvas_UI").GetComponent<DisplayTutoBox> ()
					.Display (string.Empty, idTutoBox, new Vector3 (0, 0, 0), CutsceneName, true, true);
				GameSingleton.Instance.GameDataManager.UpdateCutScene (CutsceneName);
			}

			Destroy (this);
			yield return null;
		}

	}

}
