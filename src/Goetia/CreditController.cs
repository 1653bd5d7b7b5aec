/*
 * Plays a credits sequence one slide at a time. Each slide shows a background and its text, fades
 * a black overlay out, and fires a draw animation trigger. drawEnding then starts the wet
 * animation, and wetEnding fades the overlay back to black and moves on to the next slide;
 * DrawController forwards both calls. After the last slide the text scrolls up, the music fades,
 * and the game returns to the menu. Escape can cut the sequence short through the Fader.
 */
using UnityEngine;
using System.Collections;

namespace Goetia
{
	public class CreditController : MonoBehaviour {

		public SpriteRenderer blackTop;
		public SpriteRenderer mainImage;
		public Animator drawAnimator;
		public Animator wetAnimator;

		public Sprite[] backgroundImages;
		public GameObject[] texts;
		public GameObject scrollText;

		/// <summary>
		/// The current slide. It indexes both backgroundImages and texts, so texts needs at least
		/// as many entries.
		/// </summary>
		private int id = 0;
		private GameSingleton gameSingl;

		private bool fadeOut = false;

		// Use this for initialization
		void Start () {
			mainImage.sprite = backgroundImages [id];
			texts [id].SetActive (true);
			StartCoroutine ("fadeOutBlack");
			GameObject player = GameObject.FindWithTag ("Player");
			// Removes the Player-tagged object when the credits begin.
			Destroy (player);
			gameSingl = GameSingleton.Instance;
		}
		
		void Update () {

			if(Input.GetKeyUp(KeyCode.Escape)){
				fadeOut = true;
			}

			if (fadeOut) {
				GameObject fader = GameObject.FindGameObjectWithTag ("Fader");
				// EndScene is polled every Update until it reports true, and only then is
				// "Reload" loaded.
				if(fader.GetComponent<FaderComponent>().EndScene()){
					GameObject.Destroy(gameSingl);
					Application.LoadLevel("Reload");
				}
			}
		}

		//Fade in
		IEnumerator fadeOutBlack(){
			yield return new WaitForSeconds(0.2f);
			while (blackTop.color.a > 0.0f) {
				Color c = blackTop.color;
				// Alpha drops by twice the frame time, so the overlay clears in about half a
				// second. The block that follows sets it to exactly 0, because the last step can
				// overshoot below zero.
				c.a -= Time.deltaTime * 2.0f;
				blackTop.color = c;
				yield return null;
			}
			{
				Color c = blackTop.color;
				c.a = 0.0f;
				blackTop.color = c;
			}
			// The trigger name comes from the slide number: slide 0 fires "01".
			drawAnimator.SetTrigger("0"+(id+1));
			yield return null;
		}

		//Fade out
		IEnumerator fadeInBlack() {
			yield return new WaitForSeconds(0.2f);
			while (blackTop.color.a < 1.0f) {
				Color c = blackTop.color;
				c.a += Time.deltaTime * 2.0f;
				blackTop.color = c;
				yield return null;
			}
			{
				Color c = blackTop.color;
				c.a = 1.0f;
				blackTop.color = c;
			}
			drawAnimator.SetTrigger ("reset");
			wetAnimator.SetTrigger ("reset");
			texts [id].SetActive(false);
			id++;
			// After the last background, the sequence moves to the scrolling credits.
			if (id < backgroundImages.Length) {
				mainImage.sprite = backgroundImages [id];
				texts [id].SetActive(true);
				StartCoroutine("fadeOutBlack");
			} else {
				scrollText.SetActive(true);
				// The overlay is faded only down to 0.15 before the text scrolls.
				while (blackTop.color.a > 0.15f) {
					Color c = blackTop.color;
					c.a -= Time.deltaTime * 2.0f;
					blackTop.color = c;
					yield return null;
				}
				while (scrollText.transform.localPosition.y < 8500) {
					// Moves the text 0.015 units up each frame until its local y reaches 8500, and
					// keeps lowering the overlay meanwhile.
					scrollText.transform.Translate(Vector3.up * 0.015f);
					Color c = blackTop.color;
					c.a -= Time.deltaTime * 2.0f;
					blackTop.color = c;
					yield return null;
				}
				
				if (MusicSingleton.Instance.Source.isPlaying) {
					while (MusicSingleton.Instance.Source.volume > 0) {
						// The volume is scaled down to 0–1 by MusicVolume, reduced by half the
						// frame time, then scaled back up. From full volume the fade takes about
						// two seconds.
						MusicSingleton.Instance.Source.volume = (MusicSingleton.Instance.Source.volume/MusicSingleton.MusicVolume - Time.deltaTime / 2) * MusicSingleton.MusicVolume;
						yield return null;
					}
				}
				
				yield return new WaitForSeconds(1);

				GameSingleton.Instance.goToMenuAfterCredit();

			}
			yield return null;
		}

		public void drawEnding(){
			wetAnimator.SetTrigger ("go");
		}

		public void wetEnding(){
			StartCoroutine ("fadeInBlack");
		}
	}
}
