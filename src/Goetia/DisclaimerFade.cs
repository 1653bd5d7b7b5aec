using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Goetia
{
	public class DisclaimerFade : MonoBehaviour {

		private bool skip;

		// Use this for initialization
		void Start () {
			skip = false;
			text = gameObject.GetComponent<Text>();
			StartCoroutine(Fade());
		}

		// Update is called once per frame
		void Update () {
			if(Input.GetMouseButtonDown(0)){
				skip = true;
			}
		}

		Text text;

		/// <summary>
		/// Fades in over one second, holds up to eight seconds, fades out over one second, then
		/// loads the first level. A click only shortens the hold; both fades always run.
		/// </summary>
		IEnumerator Fade(){

			float t = 0f;
			Color from = new Color(1, 1, 1, 0);
			Color to = new Color(1, 1, 1, 1);
			while (t <= 1.0) {
				text.color = Color.Lerp(from, to, t);
				yield return null; // wait for next frame
				// t advances after the yield, so the first frame is drawn fully transparent.
				t += Time.deltaTime;
			}

			t = 0;
			while (t <= 8 && !skip) {
				yield return null; // wait for next frame
				t += Time.deltaTime;
			}

			t = 0f;
			while (t <= 1.0) {
				text.color = Color.Lerp(to, from, t);
				yield return null; // wait for next frame
				t += Time.deltaTime;
			}

			string lvl = "00_01_depart";
			// The singleton is given the level name before loading it.
			GameSingleton.Instance.NextLevelName = lvl;
			Application.LoadLevel(lvl);
		}

	}
}
