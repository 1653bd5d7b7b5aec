using UnityEngine;
using Goetia;

public class GlobalSoundComponent : MonoBehaviour
{
	void Start()
	{
		AudioSource[] sources = GameObject.FindObjectsOfType<AudioSource>();

		// -1 marks an unset "Sound" pref, and the volume then falls back to the ambient default.
		// Sources named "SoundManager" keep their own volume.
		float volume = PlayerPrefs.GetFloat("Sound", -1);
		if (volume == -1) {
			volume = MusicSingleton.DEFAULT_VOLUME_AMBIANT;
		}

		foreach (var source in sources) {
			if (source.name != "SoundManager")
				source.volume = volume;
		}
	}
	/// <summary>
	/// Reapplied on every scene load so newly created sources get the saved volume.
	/// </summary>
	void OnLevelWasLoaded()
	{
		AudioSource[] sources = GameObject.FindObjectsOfType<AudioSource>();

		float volume = PlayerPrefs.GetFloat("Sound", -1);
		if (volume == -1) {
			volume = MusicSingleton.DEFAULT_VOLUME_AMBIANT;
		}

		foreach (var source in sources) {
			if (source.name != "SoundManager")
				source.volume = volume;
		}
	}
}
