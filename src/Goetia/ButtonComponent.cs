/*
 * Toggles a clickable sprite or UI image between its on and off sprites and forwards each press to
 * a controller by SendMessage, calling the method named by function with this object's name. When
 * displayMessage is set, a press shows this object's MessageBoxComponent instead, and goCheck
 * makes Update wait until no object tagged MessageBox remains before sending the message. Hovering
 * shows a pointer through GameSingleton when pointerName is set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Goetia
{
	public class ButtonComponent : MonoBehaviour
	{
		public bool isOn;
		public Sprite spriteOn;
		public Sprite spriteOff;
		public GameObject controller;
		public string function;
		public bool displayMessage;
		public bool disableButton;

		/// <summary>
		/// Set once a message box is shown and cleared when the delayed message is sent, so each
		/// such press sends one message.
		/// </summary>
		private bool goCheck;
		protected AudioSource audioSource;

		public string pointerName;

		private void Start ()
		{
			audioSource = GetComponent<AudioSource> ();
		}

		void Update ()
		{
			if (displayMessage && goCheck) {
				GameObject go = GameObject.FindGameObjectWithTag ("MessageBox");
				if (go == null) {
					controller.SendMessage (function, name);
					goCheck = false;
				}
			}
		}

		void OnMouseEnter ()
		{
			// An empty pointerName turns off the hover pointer.
			if (pointerName != string.Empty) {
				GameSingleton.Instance.PointerMouseEnter (pointerName, Color.white);
			}
		}

		void OnMouseExit ()
		{
			if (pointerName != string.Empty) {
				GameSingleton.Instance.PointerMouseExit ();
			}
		}

		void OnMouseDown ()
		{
			buttonPress ();
		}

		public void buttonPress ()
		{
			if (!disableButton) {
				if (audioSource != null) {
					audioSource.Play ();
				}
				// Turning off with no spriteOff clears the sprite, while turning on with no
				// spriteOn keeps the current sprite. A SpriteRenderer is used when present,
				// otherwise an Image.
				if (isOn == true) {
					if (spriteOff != null) {
						SpriteRenderer spr = GetComponent<SpriteRenderer> ();
						if (spr != null) {
							GetComponent<SpriteRenderer> ().sprite = spriteOff;
						} else {
							GetComponent<Image> ().sprite = spriteOff;
						} 
					} else {
						SpriteRenderer spr = GetComponent<SpriteRenderer> ();
						if (spr != null) {
							GetComponent<SpriteRenderer> ().sprite = null;
						} else {
							GetComponent<Image> ().sprite = null;
						} 	
					}
					isOn = false;
				} else {
					if (spriteOn != null) {
						SpriteRenderer spr = GetComponent<SpriteRenderer> ();
						if (spr != null) {
							GetComponent<SpriteRenderer> ().sprite = spriteOn;
						} else {
							GetComponent<Image> ().sprite = spriteOn;
						} 
					}
					isOn = true;
				}

				if (controller != null) {
					if (!displayMessage) {
						controller.SendMessage (function, name);
					} else {
						// If a message box is already open, the press still toggles the sprite but
						// neither shows a box nor queues the message.
						GameObject go = GameObject.FindGameObjectWithTag ("MessageBox");
						if (go == null) {
							GetComponent<MessageBoxComponent> ().Display ();
							goCheck = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Resets to the off state with no sound or message, and leaves the sprite alone when
		/// neither renderer exists.
		/// </summary>
		public void unCheck ()
		{
			SpriteRenderer spr = GetComponent<SpriteRenderer> ();
			if (spr != null) {
				GetComponent<SpriteRenderer> ().sprite = spriteOff;
			} else if (GetComponent<Image> () != null) {
				GetComponent<Image> ().sprite = spriteOff;
			}
			isOn = false;
		}
	}
}
