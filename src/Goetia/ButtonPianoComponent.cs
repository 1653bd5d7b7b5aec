/*
 * Momentary piano key: a press shows spriteOn, sends the controller message and plays the clip on
 * the first idle one of 15 child AudioSources built in Awake, so quick repeated notes can overlap.
 * Update releases the key 0.2 seconds after the press.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Goetia
{
	public class ButtonPianoComponent : ButtonComponent
	{
		protected float timerPress = 0;

		private List<AudioSource> sources;

		private AudioSource original;

		private void Awake ()
		{	
			sources = new List<AudioSource> ();
			InstantiateAudioSource ias = GetComponent<InstantiateAudioSource> ();
			if (ias != null) {
				// Without an InstantiateAudioSource the pool stays empty and presses play no
				// sound.
				for (int i = 0; i < 15; i ++) {
					GameObject go = new GameObject ();
					AudioSource source = go.AddComponent<AudioSource> ();
					source.clip = ias.clip;
					source.playOnAwake = false;
					sources.Add (source);
					go.transform.SetParent (transform);
				}
			}
		}

		public virtual void Update ()
		{
			// timerPress grows only while isOn and resets to 0 on the next press, so unCheck keeps
			// running each frame until then.
			if (timerPress >= .2f) {
				unCheck ();
			}
			if (isOn) {
				timerPress += Time.deltaTime;
			}
		}

		void OnMouseDown ()
		{
			buttonPress ();
		}

		/// <summary>
		/// Hides the base buttonPress and unCheck with non-virtual methods, so a call through a
		/// ButtonComponent reference runs the base toggle logic instead.
		/// </summary>
		public void buttonPress ()
		{		
			if (!isOn) {
				if (spriteOn != null) {
					GetComponent<SpriteRenderer> ().sprite = spriteOn;
				}

				if (controller != null) {
					controller.SendMessage (function, name);
				}
				isOn = true;
				timerPress = 0;

				if (original == null) {
					original = GetComponent<AudioSource> ();
				}
				foreach (AudioSource s in sources) {
					if (!s.isPlaying) {
						// Each pooled source copies the volume of this object's own AudioSource at
						// play time.
						s.volume = original.volume;
						s.Play ();
						break;
					}
				}
			}
		}

		public void unCheck ()
		{
			if (spriteOff != null) {
				GetComponent<SpriteRenderer> ().sprite = spriteOff;
			} else {
				GetComponent<SpriteRenderer> ().sprite = null;
			}
			isOn = false;

		}
	}
}
