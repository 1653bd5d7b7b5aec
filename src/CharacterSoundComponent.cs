/*
 * Plays a random clip from one of seven categories of character sounds, loaded from Resources by
 * name, on the attached AudioSource. A request that arrives while an audible clip plays is queued:
 * the current clip fades out in Update and the queued one then starts. New clips fade in up to
 * volumeMax, which comes from the saved Sound preference when one exists. Mute silences everything
 * until ForcePlayAfterMute is called.
 */
using UnityEngine;

public class CharacterSoundComponent : MonoBehaviour
{
	public const int NORMAL = 0;
	public const int LAUGH = 1;
	public const int ANGRY = 2;
	public const int POSSES = 3;
	public const int UNPOSSES = 4;
	public const int PASSING_THROUGH = 5;
	public const int PASSING_THROUGH_PAPER = 6;

	public string[] speachs;

	public string[] laughs;

	public string[] angers;

	public string[] possess;

	public string[] unpossess;

	public string[] passingThroughs;

	public string[] passingThroughsPaper;

	public float volumeMax;

	private bool fadeIn = false;

	private bool fadeOut = false;

	private AudioSource source;

	private int _soundType = -1;

	private float _volume = -1;

	private bool muted = false;

	// Use this for initialization
	void Start ()
	{
		source = GetComponent<AudioSource>();
	}

	/// <summary>
	/// Speech plays at volume 1 and every other type at 0.05.
	/// </summary>
	public void playSound(int soundType) {
		if (soundType == CharacterSoundComponent.NORMAL) {
			playSound (soundType, 1f);
		} else {
			playSound (soundType, 0.05f);
		}
	}

	public void Mute() {
		muted = true;
		source.volume = 0;
		source.Stop();
	}

	public void ForcePlayAfterMute(int soundType, float volume){
		if(!muted)
			return;
		source.Stop();
		muted = false;
		playSound(soundType, volume);
	}

	/// <summary>
	/// Same as above, with the volume that playSound(int) uses for this type.
	/// </summary>
	public void ForcePlayAfterMute(int soundType){
		ForcePlayAfterMute(soundType, soundType == CharacterSoundComponent.NORMAL ? 1f : 0.05f);
	}

	public void playSound(int soundType, float volume) {

		if(muted) return;
		
		string[] clipNames;

		switch(soundType)
		{
			case NORMAL:
				clipNames = speachs;
			break;
			case LAUGH:
				clipNames = laughs;
			break;
			case ANGRY:
				clipNames = angers;
			break;
			case POSSES:
				clipNames = possess;
			break;
			case UNPOSSES:
				clipNames = unpossess;
			break;
			case PASSING_THROUGH:
				clipNames = passingThroughs;
			break;
			case PASSING_THROUGH_PAPER:
				clipNames = passingThroughsPaper;
			break;
			default:
				clipNames = null;
			break;
		}
		// A stored Sound preference overrides the requested volume as the fade-in ceiling; -1
		// means no preference is stored.
		float vol = PlayerPrefs.GetFloat("Sound", -1);
		if(vol == -1) volumeMax = volume;
		else volumeMax = vol;

                // if an other sound is playing, wait this sound is done, then play the new.
		if (source.isPlaying)
		{
			// If the playing clip is already silent, the request is dropped rather than queued.
			if(source.volume > 0) {
				fadeOut = true;
				_soundType = soundType;
				_volume = volume;
			}
		}
		else if (clipNames != null)
		{
			// pick sound randomly
			string clipName = clipNames[Random.Range(0, clipNames.Length)];

			source.clip = (AudioClip)Resources.Load("sounds/Sounds FX/" + clipName, typeof(AudioClip));
			if(soundType == NORMAL) {
				// Speech starts at 0.15, capped by volumeMax, while other types fade in from
				// silence.
				source.volume = 0.15f;
				if(source.volume > volumeMax) source.volume = volumeMax;
			} else source.volume = 0;
			source.Play();
			fadeIn = true;
		}
	}

	public void stopSound() {
		fadeOut = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(muted) return;
		
		if(fadeOut) {
			source.volume -= Time.deltaTime;

			// AudioSource volume is clamped at 0, so the exact test passes once the fade reaches
			// bottom, about one second per unit of volume; the queued sound then starts.
			if (source.volume == 0) {
				fadeOut = false;
				source.Stop ();
				if(_soundType != -1) {
					playSound(_soundType, _volume);
					_soundType = -1;
					_volume = -1;
				}
			}
		} else if(fadeIn) {
			if(source.volume >= volumeMax) {
				fadeIn = false; 
			} else {
				// The fade-in takes five seconds per unit of volume.
				source.volume += Time.deltaTime / 5;
			}
		}
	}
}
