/*
 * Plays one clip across several scenes while the shared music is muted, starting it 0.5 s after
 * Start and keeping this object over loads. On each load the volume ramps over one second to the
 * room's volumePerRoom level, or follows the player's x between scene markers. When the clip ends,
 * shared music resumes and this object is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Goetia {
  public class PlayLastingMusicOnce : MonoBehaviour {

    public AudioClip clip;
    public List<RoomVolumePair> volumePerRoom;

    AudioSource source;

    float fromVolume;
    float toVolume;
    float t;
    float delay;

    bool gradient;
    float gradientTo;
    float gradientFrom;

    GameObject topRight;
    GameObject bottomLeft;
    GameObject player;

    // Use this for initialization
    void Start() {
      MusicSingleton.Instance.mute = true;
      MusicSingleton.Instance.Stop();

      source = GetComponent<AudioSource>();
      source.clip = clip;
      source.volume = MusicSingleton.MusicVolume;

      delay = 0.5f;
      // t above 1 means no ramp runs until the first scene load resets it to 0.
      t = 2f;

      toVolume = source.volume;

      DontDestroyOnLoad(gameObject);

      GetLevelMarkers();
    }

    // Update is called once per frame
    void Update() {
      if (delay >= 0) {
        delay -= Time.deltaTime;
        if (delay < 0) {
          source.Play();
        }

        return;
      }

      if (!source.isPlaying) {
        Stop();
      }

      if (t <= 1f) {
        t += Time.deltaTime;
        source.volume = Mathf.Lerp(fromVolume, toVolume, t);
      }
      else if (gradient) {
        if (player == null) {
          player = GameObject.FindGameObjectWithTag("Player");
        }

        source.volume = GetGradientVolume();
        toVolume = source.volume;
      }
    }

    void Stop() {
      MusicSingleton.Instance.Resume();
      Destroy(gameObject);
    }

    void OnLevelWasLoaded(int level) {
      if (source == null) {
        return;
      }
      StartCoroutine(WaitABit());
    }

    IEnumerator WaitABit() {
      yield return new WaitForSeconds(0.2f);
      float volume = 0f;
      gradient = false;

      string levelName = Application.loadedLevelName;
      // Rooms missing from volumePerRoom get volume 0, silencing the clip there; fromVolume takes
      // the last reached volume, so each ramp starts where the previous one ended.
      foreach (var pair in volumePerRoom) {
        if (pair.room == levelName) {
          gradient = pair.volumeGradient;
          volume = pair.volume;
          gradientTo = pair.volumeTo;
          break;
        }
      }

      fromVolume = toVolume;

      if (gradient) {
        gradientFrom = volume;
        GetLevelMarkers();
        toVolume = GetGradientVolume();
      }
      else {
        toVolume = volume * MusicSingleton.MusicVolume;
      }

      t = 0f;
    }

    float GetGradientVolume() {
      // With bottomLeft at x −10 and topRight at x 10, distance is −20: a player at −10 gives 1 −
      // (0.5 + 0.5) = 0, so gradientFrom, and one at 10 gives 1, so gradientTo. Lerp clamps
      // positions beyond.
      float distance = bottomLeft.transform.position.x - topRight.transform.position.x;
      float screenPos = 1f - ((player.transform.position.x / distance) + .5f);

      return Mathf.Lerp(gradientFrom, gradientTo, screenPos) * MusicSingleton.MusicVolume;
    }

    void GetLevelMarkers() {
      topRight = GameObject.Find("topRight");
      bottomLeft = GameObject.Find("bottomLeft");
      player = GameObject.FindGameObjectWithTag("Player");
    }
  }
}
