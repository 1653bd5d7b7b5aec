/*
 * Plays soundToPlay on this object's AudioSource once previousSound has finished, or at Start when
 * ifEnigmaIsTriggerPlayOnStart is set and the EnigmaComponent is already triggered. With
 * closeWithMessageBox, it stops the sound as soon as this object's message box is no longer on.
 */
using UnityEngine;

namespace Goetia
{
	public class PlaySoundAfter : MonoBehaviour
	{
		public AudioClip soundToPlay;
		public AudioClip previousSound;
		public bool loop;
		public bool closeWithMessageBox;
		public bool ifEnigmaIsTriggerPlayOnStart;

		private AudioSource audioSource;
		private MessageBoxComponent messageBox;

		private void Start()
		{
			audioSource = GetComponent<AudioSource>();			
			messageBox = GetComponent<MessageBoxComponent>();

			if(ifEnigmaIsTriggerPlayOnStart)
			{
				EnigmaComponent enigma = GetComponent<EnigmaComponent>();
				
				if(enigma.trigger)
				{
					audioSource.clip = soundToPlay;
					audioSource.loop = loop;
					audioSource.Play();
				}
			}
		}
		
		private void Update()
		{
			if (audioSource.clip == previousSound && !audioSource.isPlaying)
			{
				audioSource.clip = soundToPlay;
				audioSource.loop = loop;
				audioSource.Play();
			}
			else if (audioSource.clip == soundToPlay && closeWithMessageBox && !messageBox.BoxOn)
			{
				audioSource.Stop();
				// Clearing the clip keeps the stop branch from matching again on later frames.
				audioSource.clip = null;
			}
		}
	}
}
