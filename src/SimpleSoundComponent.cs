/*
 * Plays this object's AudioSource whenever playSound is called.
 */
using UnityEngine;

public class SimpleSoundComponent : MonoBehaviour {

    public void playSound()
    {
        GetComponent<AudioSource>().Play();
    }
}
