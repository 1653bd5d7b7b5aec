/*
 * Plays this object's own clip over the level music. doIt, if the clip isn't already playing,
 * fades the music source from MusicVolume to zero over 2.5 seconds and starts the clip halfway
 * through, then mutes the music; Update unmutes it once the clip finishes.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace Goetia
{
    public class ActionPlayMusic : ActionComponent
    {
        AudioSource source;
        /// <summary>
        /// True from the end of the fade until the clip stops, at which point Update unmutes the
        /// music.
        /// </summary>
        bool play;

        void Start()
        {
            source = GetComponent<AudioSource>();
        }

        void Update()
        {
            //attend que la musique soit fini pour retablir le son de la musique
            if (play && !source.isPlaying)
            {
                play = false;
                MusicSingleton.Instance.muteMusic = false;
            }
        }

        public override void doIt()
        {
            if (!source.isPlaying)
            {
                StartCoroutine(FadeIn());
            }
        }

        IEnumerator FadeIn()
        {
            MusicSingleton ms = MusicSingleton.Instance;
            float duration = 2.5f;
            float t = 0.0f;
            bool playSource = false;
            float volFrom = MusicSingleton.MusicVolume;
            float volTo = 0.0f;
            while (t <= 1f)
            {
                t += Time.deltaTime / duration;
                ms.Source.volume = Mathf.Lerp(volFrom, volTo, t);

                // t passes 0.5 about 1.25 s in, when the music is at half its starting volume; the
                // clip then starts once, at AmbiantVolume and without looping.
                if (t >= 0.5f && !playSource)
                {
                    playSource = true;
                    source.Play();
                    source.loop = false;
                    source.volume = MusicSingleton.AmbiantVolume;
                }

                yield return null;
            }

            ms.muteMusic = true;
            play = true;
        }
    }
}
