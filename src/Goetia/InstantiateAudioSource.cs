/*
 * Adds and sets up an AudioSource on Awake from the inspector fields. The base volume comes from
 * the saved Sound or Music preference, chosen by type, or from the MusicSingleton default, which
 * is saved when no preference exists. volumeRatio scales that volume. Playback starts at once,
 * after delayedStart seconds, or when playClip is called.
 */
using UnityEngine;
using System.Collections;

namespace Goetia {
    public class InstantiateAudioSource : MonoBehaviour {

        public bool loop;
        public bool startOnPlay;
        public float volumeRatio = 1;
        public float delayedStart;
        public AudioClip clip;
        public float maxDistance = 500;
        public AudioRolloffMode rolloffMode;
        public TypeAudio type;
        public bool is3DSound;

        private AudioSource audioS;

        public enum TypeAudio {
            ambiant,
            music
        }

        void Awake () {
            audioS = gameObject.AddComponent<AudioSource>();
            float volume = 0.0f;
            if (type == InstantiateAudioSource.TypeAudio.ambiant) {
                volume = MusicSingleton.DEFAULT_VOLUME_AMBIANT;
                // -1 marks a preference that is not set; with no saved Sound value the default is
                // used and written back, so later runs read it.
                float masterVolume = PlayerPrefs.GetFloat("Sound", -1);
                if (masterVolume != -1) {
                    volume = masterVolume;
                } else {
                    PlayerPrefs.SetFloat("Sound", volume);
                }
            } else {
                volume = MusicSingleton.DEFAULT_VOLUME_MUSIC;
                float masterVolume = PlayerPrefs.GetFloat("Music", -1);
                if (masterVolume != -1) {
                    volume = masterVolume;
                } else {
                    PlayerPrefs.SetFloat("Music", volume);
                }
            }

            // For example, a saved volume of 0.8 with a volumeRatio of 0.5 gives 0.4.
            audioS.volume = volume * volumeRatio;
            audioS.clip = clip;
            audioS.loop = loop;

            // Without is3DSound, the source keeps Unity's default 2D blend and rolloff settings.
            if (is3DSound) {
                audioS.spatialBlend = 1;
                audioS.rolloffMode = rolloffMode;
                audioS.maxDistance = maxDistance;
            }

            audioS.playOnAwake = true;

            if (startOnPlay) {
                audioS.Play();
            }

            // With both startOnPlay and a delay set, the clip plays at once and is restarted after
            // the delay.
            if (delayedStart > 0) {
                StartCoroutine(DelayStart());
            }
        }

        public void playClip(AudioClip clip) {
            audioS.clip = clip;
            audioS.loop = loop;
            audioS.Play();
        }

        public void playClip() {
            audioS.Play();
        }

        IEnumerator DelayStart() {
            yield return new WaitForSeconds(delayedStart);
            audioS.Play();
        }
    }
}
