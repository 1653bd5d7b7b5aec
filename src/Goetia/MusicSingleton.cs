/*
 * Keeps one persistent audio object that plays zone music and ambient loops across scene loads.
 * The first instance survives loads and starts its scene's tracks at once. Each later copy only
 * hands its scene's music set, ambient and volumes to that instance, then destroys itself. A
 * changed set raises the static fadeOut flag, and Update fades down, switches track and fades back
 * in.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Goetia {
  public class MusicSingleton : MonoBehaviour {
    const string MENU_MUSIC = "Pale_Pines_Old_Dreams_V2_(intro)";

    public static float DEFAULT_VOLUME_MUSIC = 0.1f;
    public static float DEFAULT_VOLUME_AMBIANT = 0.01f;

    public static float MusicVolume {
      get { return instance.musicVolume; }
    }

    public static float AmbiantVolume {
      get { return instance.ambiantVolume; }
    }

    /// <summary>
    /// Index into musicName: 0 to 8 pick a set, -1 the menu track and -2 silence; a value above 8
    /// makes the musicName lookups throw.
    /// </summary>
    public int idxSetMusics;
    public Ambiants idxSetAmbiant;
    public bool noMusic = false;
    public GameObject PrefabSoundEnigma;

    public bool firstZoneRoom = false;

    List<string[]> musicName;
    Dictionary<string, string> ambiantName;

    static MusicSingleton instance;

    private float musicVolume = DEFAULT_VOLUME_MUSIC;
    private float ambiantVolume = DEFAULT_VOLUME_AMBIANT;
    private bool _mute = false;
    private bool _muteMusic = false;
    private bool _playRandom = true;

    AudioSource audioAmbiant;

    float timer;
    float timeToPlaySong;
    /// <summary>
    /// Static so a duplicate's Awake, which sets fadeOut just before destroying itself, is seen by
    /// the persistent instance's Update.
    /// </summary>
    static bool fadeOut;
    static bool fadeIn;
    static float fadeoutDuration = 1.5f;
    static float fadeinDuration = 1.5f;
    string musicToPlay;

    float oldFadeout = 1.5f;

    /// <summary>
    /// Bounds in seconds for the random silence between tracks; the int Random.Range excludes its
    /// maximum, so gaps run 30 to 119.
    /// </summary>
    static int dureeMin = 30;
    static int dureeMax = 120;

    /// <summary>
    /// Every value other than none is looked up by its ToString name in ambiantName, so each needs
    /// a matching key or playing it throws KeyNotFoundException.
    /// </summary>
    public enum Ambiants {
      none,
      Blackwood_Conservatory,
      Blackwood_Inside_ambiance,
      Blackwood_Inside_ambiance2,
      Blackwood_Outside_ambiance,
      Blackwood_Outside_ambiance_owls,
      Cavern,
      Forest_ambiance,
      Forest_ambiance_owls,
      Forest_Interior,
      Forest_Underwater,
      Labyrinth_Battlefield_ambiance_RE,
      Labyrinth_Outside_ambiance,
      Labyrinth_Sea_by_night_ambiance,
      Labyrinth_Windy_place_ambiance,
      Oakmarsh_Abandoned_town_ambiance_interior,
      Oakmarsh_Abandoned_town_ambiance_RE,
    }

    private string currentMusic = string.Empty;
    private string currentAmbiant = string.Empty;

    /// <summary>
    /// Mutes or unmutes both sources, then Stopping fades both volumes to zero when muting, or back
    /// to the configured levels when unmuting.
    /// </summary>
    public bool mute {
      get { return _mute; }
      set {
        _mute = value;
        audioAmbiant.mute = _mute;
        source.mute = _mute;
        Stop();
      }
    }

    public bool muteMusic {
      get { return _muteMusic; }
      set {
        _muteMusic = value;
        source.mute = _muteMusic;
        StopMusicOnly();
      }
    }

    public bool playRandom { set { _playRandom = value; } }

    public static MusicSingleton Instance {
      get { return instance; }
    }

    public AudioSource Source {
      get { return source; }
    }

    void Awake () {
      // -1 marks a missing preference; on first run the SetAudio defaults are used and saved.
      float sound = PlayerPrefs.GetFloat("Sound", -1);

      if (sound != -1) {
        ambiantVolume = sound;
      }
      else {
        ambiantVolume = SetAudio.defaultSound;
        PlayerPrefs.SetFloat("Sound", ambiantVolume);
      }

      float music = PlayerPrefs.GetFloat("Music", -1);

      if (music != -1) {
        musicVolume = music;
      }
      else {
        musicVolume = SetAudio.defaultMusic;
        PlayerPrefs.SetFloat("Music", musicVolume);
      }

      // The prefix before the first underscore picks the set, e.g. a level "3_x" gives 3, the oakm
      // tracks. noMusic forces -2. Names without an underscore get -1, except Credit, which keeps
      // the inspector value.
      string[] numLevel = Application.loadedLevelName.Split('_');
      if(numLevel.Length > 1 && !noMusic){
        idxSetMusics = int.Parse(numLevel[0]);
      }
      else if (noMusic) {
        idxSetMusics = -2;
      }
      else if (!Application.loadedLevelName.Equals("Credit")) {
        idxSetMusics = -1;
      }
      
      // List position is the set index, so this order must match the numeric level prefixes.
      musicName = new List<string[]>();
      musicName.Add(new string[]{"ext_01", "ext_01"});
      musicName.Add(new string[]{"blck_01","blck_02","blck_03","blck_04"});
      musicName.Add(new string[]{"eldw_01","eldw_02","eldw_03"});
      musicName.Add(new string[]{"oakm_01","oakm_02","oakm_03"});
      musicName.Add(new string[]{"fos_01","fos_02"});
      musicName.Add(new string[]{"laby_01","laby_02","laby_03"});
      musicName.Add(new string[]{"ending_01_(nexus)"});
      musicName.Add(new string[]{"Ending1"});
      musicName.Add(new string[]{"Ghostly_Reminiscence_(generique_de_fin)", "oakm_event_01_(alexanders-room)"});

      ambiantName = new Dictionary<string, string>();
      ambiantName.Add("Blackwood_Conservatory", "Blackwood - Conservatory");
      ambiantName.Add("Blackwood_Inside_ambiance", "Blackwood - Inside ambiance");
      ambiantName.Add("Blackwood_Inside_ambiance2", "Blackwood - Inside ambiance2");
      ambiantName.Add("Blackwood_Outside_ambiance", "Blackwood - Outside ambiance");
      ambiantName.Add("Blackwood_Outside_ambiance_owls", "Blackwood - Outside ambiance+owls");
      ambiantName.Add("Cavern", "Cavern");
      ambiantName.Add("Forest_ambiance", "Forest - ambiance");
      ambiantName.Add("Forest_ambiance_owls", "Forest - ambiance+owls");
      ambiantName.Add("Forest_Interior", "Forest - Interior");
      ambiantName.Add("Forest_Underwater", "Forest - Underwater");
      ambiantName.Add("Labyrinth_Battlefield_ambiance_RE", "Labyrinth - Battlefield ambiance_RE");
      ambiantName.Add("Labyrinth_Outside_ambiance", "Labyrinth - Outside ambiance");
      ambiantName.Add("Labyrinth_Sea_by_night_ambiance", "Labyrinth - Sea by night ambiance");
      ambiantName.Add("Labyrinth_Windy_place_ambiance", "Labyrinth - Windy place ambiance");
      ambiantName.Add("Oakmarsh_Abandoned_town_ambiance_interior", "Oakmarsh - Abandoned town ambiance_interior");
      ambiantName.Add("Oakmarsh_Abandoned_town_ambiance_RE", "Oakmarsh - Abandoned town ambiance_RE");

      source = gameObject.GetComponent<AudioSource>();
      // First instance: it becomes the shared instance, persists across loads and starts this
      // scene's audio directly, without a fade.
      if (instance == null) {
        instance = this;

        // A random track plays unless this is a zone's first room and rooms does not yet contain
        // NextLevelName, in which case the set's first track plays.
        instance._playRandom = !(firstZoneRoom && !GameSingleton.Instance.GameDataManager.rooms.Contains(GameSingleton.Instance.NextLevelName));

        StartCoroutine("delayListener");

        DontDestroyOnLoad(this.gameObject);

        // The ambient source is the last AudioSource here or in children whose name contains
        // Ambiant; every later method assumes one was found.
        AudioSource[] sources = this.gameObject.GetComponentsInChildren<AudioSource>();
        foreach(AudioSource son in sources) {
          if(son.name.Contains("Ambiant")){
            audioAmbiant = son;
            audioAmbiant.volume = ambiantVolume;
          }
        }

        source.volume = musicVolume;

        if (idxSetMusics >= 0) {
          if (!instance._playRandom || Application.loadedLevelName.Equals("Credit")) {
            instance.playMusic(musicName[idxSetMusics][0]);
          }
          else{
            int index = Mathf.FloorToInt(Random.Range(0, musicName[idxSetMusics].Length));
            instance.playMusic(musicName[idxSetMusics][index]);
          }
        }
        else if (idxSetMusics == -1) {
          instance.playMusic(MENU_MUSIC);
        }
        else if (idxSetMusics == -2) {
          instance.playMusic(null);
        }

        if(idxSetAmbiant != Ambiants.none){
          instance.playAmbiant(ambiantName[idxSetAmbiant.ToString()]);
        }
        else{
          instance.playAmbiant(null);
        }

        timeToPlaySong = Random.Range(dureeMin, dureeMax);
      }
      else if (instance != this){
        instance.StartCoroutine("delayListener");

        instance.firstZoneRoom = firstZoneRoom;
        instance._playRandom = !(firstZoneRoom && !GameSingleton.Instance.GameDataManager.rooms.Contains(GameSingleton.Instance.NextLevelName));

        if (instance.idxSetAmbiant != idxSetAmbiant) {
          instance.idxSetAmbiant = idxSetAmbiant;
          if(idxSetAmbiant != Ambiants.none){
            instance.playAmbiant(ambiantName[idxSetAmbiant.ToString()]);
          }
          else{
            instance.playAmbiant(null);
          }
        }

        if (instance.idxSetMusics != idxSetMusics) {
          // The music switch is deferred: Update fades out, then plays musicToPlay, chosen below.
          // For a negative set nothing is queued, and Update picks the menu track or silence
          // instead.
          fadeOut = true;
          instance.idxSetMusics = idxSetMusics;
          if (instance.idxSetMusics >= 0){
            if (!instance._playRandom || Application.loadedLevelName.Equals("Credit")) {
              instance.musicToPlay = musicName[instance.idxSetMusics][0];
            }
            else {
              int index = Mathf.FloorToInt(Random.Range(0, musicName[idxSetMusics].Length));
              instance.musicToPlay = musicName[instance.idxSetMusics][index];
            }
          }
        }

        instance.ambiantVolume = ambiantVolume;
        instance.musicVolume = musicVolume;
        Destroy(this.gameObject);
      }
    }

    /// <summary>
    /// Creates the milestone sound object and subscribes PlayTriggerSound. This all runs before the
    /// yield, so it finishes within StartCoroutine, again on each duplicate's arrival.
    /// </summary>
    IEnumerator delayListener() {
      objectSoundEnigma = Instantiate(PrefabSoundEnigma);
      GameSingleton gs = GameSingleton.Instance;
      if (gs != null) {
        GameDataManager gdm = gs.GameDataManager;
        if (gdm != null) {
          gdm.OnEnigmaUpdated.AddListener(PlayTriggerSound);
        }
      }
      yield return null;
    }

    /// <summary>
    /// Temporarily changes the fade-out length; Update restores the saved value when the fade-out
    /// reaches silence.
    /// </summary>
    public void changeFadeOut(float fade) {
      oldFadeout = fadeoutDuration;
      fadeoutDuration = fade;
    }

    public void playMusic(string name) {
      playMusic(name, false);
    }

    /// <summary>
    /// Loads a non-looping clip from Resources/sounds only when the name differs from currentMusic.
    /// Null clears the clip, and the same name restarts only when replay is true.
    /// </summary>
    public void playMusic(string name, bool replay) {
      if (name != null && !name.Equals(currentMusic)){
        currentMusic = name;
        source.clip = (AudioClip)Resources.Load("sounds/" + name, typeof(AudioClip));
        source.loop = false;
        source.Play();
      }
      else if (name == null) {
        currentMusic = null;
        source.clip = null;
      }
      else if (replay) {
        source.Play();
      }
    }

    /// <summary>
    /// While something plays and the name isn't already queued, it queues the name and starts the
    /// fade-out; otherwise it plays at once. Update uses the queued name only when idxSetMusics is
    /// 0 or more.
    /// </summary>
    public void playEventMusic(string name) {
      if (source.isPlaying && musicToPlay != name)
      {
        musicToPlay = name;
        fadeOut = true;
      }
      else
      {
        playMusic(name);
      }
    }

    /// <summary>
    /// Loads and restarts only on a new name, and plays only if the ambient source is enabled; null
    /// clears the clip.
    /// </summary>
    public void playAmbiant(string name) {
      if (name != null && !name.Equals(currentAmbiant))
      {
        currentAmbiant = name;
        audioAmbiant.clip = (AudioClip)Resources.Load("sounds/Sounds FX/Global Others/Atmospheric/" + name, typeof(AudioClip));
        if (audioAmbiant.enabled)
        {
          audioAmbiant.Play();
        }
      }
      else if (name == null)
      {
        currentAmbiant = null;
        audioAmbiant.clip = null;
      }
    }

    public void Stop() {
      StartCoroutine(Stopping());
    }

    public void StopMusicOnly() {
      StartCoroutine(StoppingMusic());
    }
    
    public void Resume() {
      Instance.mute = false;
      fadeIn = true;
    }

    IEnumerator StoppingMusic() {
      if (_muteMusic) {
        while (source.volume > 0) {
          if (source.volume > 0) {
            // The volume steps as a fraction of MusicVolume, so a full fade lasts fadeoutDuration
            // at any level: at 0.1 with a 1.5 s fade and a 0.015 s frame, 1 − 0.01 = 0.99 gives
            // 0.099.
            source.volume = ((source.volume / MusicVolume) - Time.deltaTime / fadeoutDuration) * MusicVolume;
          }
          yield return null;
        }

        source.volume = 0f;
        source.Stop();
      }
      else {
        while (source.volume < musicVolume) {
          if (source.volume < musicVolume) {
            source.volume = ((source.volume / MusicVolume) + Time.deltaTime / fadeoutDuration) * MusicVolume;
          }
          yield return null;
        }

        source.volume = MusicVolume;
      }
    }

    /// <summary>
    /// Fades music and ambient together, down to zero and stop when muted, or up to the configured
    /// volumes otherwise, looping until both reach their target.
    /// </summary>
    IEnumerator Stopping() {
      if (_mute) {
        while (source.volume > 0 || audioAmbiant.volume > 0) {
          if (source.volume > 0) {
            source.volume = ((source.volume / MusicVolume) - Time.deltaTime / fadeoutDuration) * MusicVolume;
          }
          if (audioAmbiant.volume > 0) {
            audioAmbiant.volume = ((audioAmbiant.volume / AmbiantVolume) - Time.deltaTime / fadeoutDuration) * AmbiantVolume;
          }
          yield return null;
        }

        source.volume = 0f;
        audioAmbiant.volume = 0f;
        source.Stop();
      }
      else {
        while (source.volume < musicVolume || audioAmbiant.volume < ambiantVolume) {
          if (source.volume < musicVolume) {
            source.volume = ((source.volume / MusicVolume) + Time.deltaTime / fadeoutDuration) * MusicVolume;
          }
          if (audioAmbiant.volume < ambiantVolume) {
            audioAmbiant.volume = ((audioAmbiant.volume / AmbiantVolume) + Time.deltaTime / fadeoutDuration) * AmbiantVolume;
          }
          yield return null;
        }

        source.volume = MusicVolume;
        audioAmbiant.volume = AmbiantVolume;
      }
    }

    public void Update () {
      if (fadeOut) {
        if (source.volume > 0) {
          source.volume = ((source.volume / MusicVolume) - Time.deltaTime / fadeoutDuration) * MusicVolume;
        }
        if (audioAmbiant.volume > 0) {
          audioAmbiant.volume = ((audioAmbiant.volume / AmbiantVolume) - Time.deltaTime / fadeoutDuration) * AmbiantVolume;
        }

        // Unity clamps AudioSource.volume to 0–1, so overshooting lands exactly on 0 and this test
        // passes. The fade length is then restored, fade-in begins and the next track loads.
        if (source.volume == 0f && audioAmbiant.volume == 0f) {
          fadeOut = false;
          fadeoutDuration = oldFadeout;
          fadeIn = true;

          if (idxSetMusics >= 0) {
            instance.playMusic(musicToPlay);
          }
          else if (idxSetMusics == -1) {
            instance.playMusic(MENU_MUSIC);
          }
          else if (idxSetMusics == -2) {
            instance.playMusic(null);
          }

          if (idxSetAmbiant > Ambiants.none) {
            instance.playAmbiant(ambiantName[idxSetAmbiant.ToString()]);
          }
        }
      }
      else if(fadeIn){
        if (source.volume < musicVolume) {
          source.volume = ((source.volume / MusicVolume) + Time.deltaTime / fadeinDuration) * MusicVolume;
        }
        if (audioAmbiant.volume < ambiantVolume) {
          audioAmbiant.volume = ((audioAmbiant.volume / AmbiantVolume) + Time.deltaTime / fadeinDuration) * AmbiantVolume;
        }

        if (audioAmbiant.volume >= ambiantVolume && source.volume >= musicVolume) {
          audioAmbiant.volume = ambiantVolume;
          source.volume = musicVolume;
          fadeIn = false;
        }
      }

      // Keeps the audio object on the main camera so positional playback follows the view;
      // Camera.main must exist every frame.
      this.transform.position = Camera.main.transform.position;

      // timer grows only while the source is silent; once it passes the random gap, a random track
      // from the set starts with replay, so the same one may repeat.
      if (timer > timeToPlaySong) {
        if (idxSetMusics >= 0) {
          int index = Mathf.FloorToInt(Random.Range(0, musicName[idxSetMusics].Length));
          instance.playMusic(musicName[idxSetMusics][index], true);
        }
        else if (idxSetMusics == -1) {
          instance.playMusic(MENU_MUSIC, true);
        }
        else if (idxSetMusics == -2) {
          instance.playMusic(null);
        }
        timer = 0;
        timeToPlaySong = Random.Range(dureeMin, dureeMax);
      }
      else {
        if (!source.isPlaying) {
          // For set 8 the timer never grows: when silent, its second entry is requested, and once
          // that is currentMusic the call without replay does nothing.
          if (idxSetMusics == 8) {
            instance.playMusic(musicName[idxSetMusics][1], false);
          }
          else {
            timer += Time.deltaTime;
          }
        }
      }
    }

    GameObject objectSoundEnigma;
    AudioSource source;

    void PlayTriggerSound(string enigma)
    {
      if (MilestoneEnigmas.IsMilestone(enigma) && objectSoundEnigma != null)
      {
        objectSoundEnigma.GetComponent<AudioSource>().Play();
      }
    }

  }
}
