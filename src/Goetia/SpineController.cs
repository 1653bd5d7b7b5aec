/*
 * Switches a Spine skeleton to animName once the named enigma's firstActivation flag is set, and
 * removes the whole object if the enigma is triggered without that flag. changeLoop and
 * changeAnimation let other components set the loop and the animation directly.
 */
using UnityEngine;

namespace Goetia
{
    //To load a spine state between the state "enigma.trigger == false" and "enigma.trigger == true"
    public class SpineController : MonoBehaviour
    {
        [SerializeField]
        public int currentState = 0;
        public string enigma;
        public bool isLooping;
        public string animName;
        public bool playSound;

        SkeletonAnimation skeletonAnimation;
        EnigmaComponent enigmaComponent;

        // Use this for initialization
        void Start()
        {
            GameObject enigmaObject = GameObject.Find(this.enigma);
            skeletonAnimation = GetComponent<SkeletonAnimation>();
            // If the enigma object is missing, enigmaComponent stays null and Update does nothing.
            if (enigmaObject != null)
            {
                enigmaComponent = enigmaObject.GetComponent<EnigmaComponent>();
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (enigmaComponent != null && enigmaComponent.firstActivation)
            {
                //Not changing every frame state :> 
                if (skeletonAnimation.AnimationName != animName)
                {
                    // With playSound, the first frame only starts the AudioSource. The animation
                    // changes on a later frame, once the audio reports playing, and clearing
                    // playSound stops the sound from being started again.
                    if (playSound)
                    {
                        AudioSource aus = GetComponent<AudioSource>();
                        if (aus.isPlaying)
                        {
                            skeletonAnimation.loop = isLooping;
                            skeletonAnimation.AnimationName = animName;
                            playSound = false;
                        }
                        else
                        {
                            aus.Play();
                        }
                    }
                    else
                    {
                        skeletonAnimation.loop = isLooping;
                        skeletonAnimation.AnimationName = animName;
                    }
                }
            }
            else if (enigmaComponent != null && enigmaComponent.trigger)
            {
                // Reached only when firstActivation is false and the enigma is triggered.
                Destroy(this.gameObject);
            }
        }

        public void changeLoop(int loop)
        {
            // 1 means loop; any other value, including 0 or 2, stops looping.
            if (loop == 1)
            {
                skeletonAnimation.loop = true;
            }
            else
            {
                skeletonAnimation.loop = false;
            }
        }

        public void changeAnimation(string n)
        {
            skeletonAnimation.AnimationName = n;
        }

    }
}
