/*
 * Momentary rotate button: a press advances idxRotation cyclically through rotations or, with
 * rotateWithScale, rotationsScale. When rotateSprite is set it turns ObjectToRotate by degree
 * about the negative z axis and notifies the controller. Update releases the button 0.2 seconds
 * later.
 */
using UnityEngine;

namespace Goetia
{
	public class RotationButtonComponent : ButtonComponent
	{
		public Vector2[] rotationsScale;
		public int[] rotations;
		public int idxRotation;
		public bool rotateSprite;
		public float degree;
		public GameObject ObjectToRotate;
		public bool rotateWithScale;

		protected float timerPress = 0;

		void Update ()
		{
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

		public void buttonPress ()
		{		
			if (!isOn) {
				if (spriteOn != null) {
					GetComponent<SpriteRenderer> ().sprite = spriteOn;
				}
				if (!rotateWithScale) {
					// Example: with 4 entries idxRotation goes 0, 1, 2, 3, then back to 0.
					if (idxRotation < rotations.Length - 1) {
						idxRotation ++;
					} else {
						idxRotation = 0;
					}
				} else {
					if (idxRotation < rotationsScale.Length - 1) {
						idxRotation ++;
					} else {
						idxRotation = 0;
					}
				}
				isOn = true;
				timerPress = 0;
			}

			// Rotation, message and sound run on every call, even while the button is still on and
			// the index does not advance.
			if (rotateSprite) {
				ObjectToRotate.transform.Rotate (Vector3.back * degree);

				if (controller != null) {
					controller.SendMessage (function, name);
				}
			}
			if (audioSource != null) {
				audioSource.Play ();
			}
		}

	}
}
