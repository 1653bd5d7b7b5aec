/*
 * Backs the audio settings panel: two scrollbars set the effects and music volumes, preview them
 * on the Ambiant and SoundManager sources, and save them to PlayerPrefs. Saved values are volumes,
 * not bar positions. Effects volume is bar × 0.5 × 1.5 and music volume is bar × 0.5, so a full
 * bar gives 0.75 and 0.5.
 */
using UnityEngine;
using UnityEngine.UI;
using Goetia;

public class SetAudio : MonoBehaviour {

	public Scrollbar barSound;
	public Scrollbar barMusic;
	public AudioSource MusicExample;
	public AudioSource AmbiantExample;
	public AudioClip clipTest;
	public static float MaxAudio = 0.5f;
	public static float MinAudio = 0.0f;
	public static float defaultSound = 0.375f;
	public static float defaultMusic = 0.35f;
	// Use this for initialization
	void Start () {

		float sound = PlayerPrefs.GetFloat("Sound",-1);
		MusicExample = GameObject.Find("SoundManager").GetComponent<AudioSource>();
		AmbiantExample = GameObject.Find("Ambiant").GetComponent<AudioSource>();
		float music = PlayerPrefs.GetFloat("Music",-1);
		// A value of -1 marks a setting that was never saved.
		if(sound == -1)
		{
			sound = defaultSound;
		}
		if(music == -1)
		{
			music = defaultMusic;
		}

		// Reverses the saved scaling: the default effects volume 0.375 gives a half bar, and the
		// default music volume 0.35 gives 0.7.
		barSound.value = (sound / MaxAudio) / 1.5f;
		barMusic.value = (music / MaxAudio);
		AmbiantExample.volume = (barSound.value * MaxAudio) * 1.5f;
		MusicExample.volume = barMusic.value * MaxAudio;
	}


	public void SetSound(){
		// Plays the test clip on the ambient source while the bar moves, so the new level can be
		// heard. DesactivateAmbiant removes the clip again.
		AmbiantExample.clip = clipTest;
		if(!AmbiantExample.isPlaying)
		{
			AmbiantExample.Play();	
		}
		AmbiantExample.volume =(barSound.value*MaxAudio)*1.5f;
		PlayerPrefs.SetFloat("Sound",(barSound.value * MaxAudio) * 1.5f);
	}

	public void SetMusic(){
		MusicExample.volume = barMusic.value * MaxAudio;
		PlayerPrefs.SetFloat("Music",barMusic.value * MaxAudio);
	}

	public void DesactivateAmbiant(){
		AmbiantExample.clip = null;
	}
}
