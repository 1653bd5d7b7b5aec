/*
 * Plays and stops clips on one of several audio sources and passes music commands to
 * MusicSingleton. selectSource chooses the source for the next playSound or stopSound only,
 * because each of those sets the index back to 0 afterwards.
 */
using UnityEngine;

namespace Goetia {
    public class AnimatorPlaySound : MonoBehaviour {
    
        public GameObject[] sourceObject;
        int index = 0;
        AudioSource source;
	
        public void selectSource(int index){
            this.index = index;
        }
    
        public void playSound(string sound){
            this.source = sourceObject[index].GetComponent<AudioSource>();
            this.index = 0;
            // Clips are loaded by name from the sounds folder in Resources, and the clip replaces
            // whatever the source held.
            this.source.clip = (AudioClip) Resources.Load("sounds/" + sound, typeof(AudioClip));
            this.source.Play();
        }



        public void stopSound()
        {
            this.source = sourceObject[index].GetComponent<AudioSource>();
            this.index = 0;
            this.source.Stop();
        }

        public void playMusic(string music){
            MusicSingleton.Instance.playEventMusic(music);
        }

        public void ChangeFadeInSpeed(float speed){
            MusicSingleton.Instance.changeFadeOut(speed);
        }

        public void stopMusic(){
            MusicSingleton.Instance.StopMusicOnly();
        }

        public void resumeMusic(){
            MusicSingleton.Instance.Resume();
        }

    }
}
