/*
 * Runs a radio tuning game. While the potar button is held, noise and voice volumes crossfade with
 * the pointer's distance from correctZone. Once setOk(true) has held for more than a second of
 * holding, it blocks the button, plays the voice at full volume, shows its message once, triggers
 * the enigma and quits.
 */
using UnityEngine;

namespace Goetia
{
    public class MiniGameRadio : MiniGameComponent
    {
        public GameObject pointer;
        public GameObject correctZone;

        public potarComponent button;
        public GameObject noiseObject;
        public GameObject voiceObject;

        private AudioSource noise;
        private AudioSource voice;
        private float maxVolume;

        private bool messageDisplayed;
        private float timer;

        public override void Start()
        {
            base.Start();
            // maxVolume comes from the "Sound" preference; when that is missing, the default
            // ambient volume is used and written back.
            maxVolume = MusicSingleton.DEFAULT_VOLUME_AMBIANT;
            // On va chercher la valeur du volume
            float tmpVolume = PlayerPrefs.GetFloat("Sound", -1f);
            // Si on ne la trouve pas, c'est un bug, on utilise la valeur par défaut
            if (tmpVolume != -1f)
                maxVolume = tmpVolume;
            else
            {
                PlayerPrefs.SetFloat("Sound", maxVolume);
            }
            noise = noiseObject.GetComponent<AudioSource>();
            voice = voiceObject.GetComponent<AudioSource>();
        }

        public override void Update()
        {
            base.Update();
            if (button.mouseDown)
            {
                if (!isOk)
                {
                    float distance = Vector3.Distance(pointer.transform.position, correctZone.transform.position);
                    // Distance is capped at 1. At distance 0.25 with maxVolume 0.8, noise plays at
                    // 0.2 and voice at 0.6; at 1 or more, the voice is silent.
                    if (distance > 1) distance = 1f;
                    noise.volume = maxVolume * distance;
                    voice.volume = -maxVolume * distance + maxVolume;
                    // The timer is reset while the tuning is wrong, so the correct tuning must
                    // hold for over a second.
                    timer = 0f;
                }
                else
                {
                    // The timer advances only while the button is held; releasing it pauses the
                    // count without resetting it.
                    if (timer > 1f)
                    {
                        button.blockButton = true;

                        noise.volume = 0;
                        voice.volume = maxVolume;
                        MessageBoxComponent mbc = this.GetComponent<MessageBoxComponent>();
                        GameObject mb = GameObject.FindGameObjectWithTag("MessageBox");
                        // The message is shown only if a MessageBoxComponent exists, no message
                        // box is open and it has not been shown before.
                        if (mbc != null && mb == null && !messageDisplayed)
                        {
                            mbc.Display();
                            messageDisplayed = true;
                        }
                        enigma.GetComponent<EnigmaComponent>().activTrigg();
                        quit();
                    }
                    else
                        timer += Time.deltaTime;
                }
            }
        }

        public void setOk(bool ok)
        {
            isOk = ok;
        }
    }
}
