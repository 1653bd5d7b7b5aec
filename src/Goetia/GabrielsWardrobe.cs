/*
 * Toggles a wardrobe open or closed on its action, and stores the state in the saved enigma list:
 * the wardrobe is open exactly when the enigma name is present. Start restores the saved state
 * silently and then sets the animator's init flag. doIt plays the matching clip and flips the
 * state. The message box is enabled only while the wardrobe is open.
 */
using System;
using UnityEngine;

namespace Goetia
{
	public class GabrielsWardrobe : ActionComponent
	{
		public string enigma;

		private Animator animator;
		private MessageBoxComponent messageBox;
		private InstantiateAudioSource audioSource;

		public AudioClip soundOpen;
		public AudioClip soundClose;

		private bool open;

		private GameDataManager gdm
		{
			get
			{
				return GameSingleton.Instance.GameDataManager;
			}
		}

		// Use this for initialization
		void Start()
		{
			animator = this.GetComponent<Animator>();
			messageBox = this.GetComponent<MessageBoxComponent>();
			audioSource = this.GetComponent<InstantiateAudioSource>();

			audioSource.loop = false;

			if (gdm.Enigmas.Contains(enigma)) {
				Open();
			}
			else {
				Close();
			}
			animator.SetBool("init", true);
		}

		private void Close()
		{
			open = false;
			animator.SetBool("open", false);
			messageBox.messageBoxDisabled = true;

			// Removing the enigma is what makes a later reload start closed.
			gdm.DeleteEnigma(enigma);
		}

		private void Open()
		{
			open = true;
			animator.SetBool("open", true);
			messageBox.messageBoxDisabled = false;

			gdm.UpdateEnigma(enigma);
		}

		public override void doIt()
		{
			if (open) {
				audioSource.playClip(soundClose);
				Close();
			}
			else {
				audioSource.playClip(soundOpen);
				Open();
			}
		}
	}
}
