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

        SkeletonAnimation s;
        EnigmaComponent e;

        // Use this for initialization
        void Start()
        {
            GameObject ob = GameObject.Find(this.enigma);
            s = GetComponent<SkeletonAnimation>();
            // If the enigma object is missing, e stays null and Update does nothing.
            if (ob != null)
            {
                e = ob.GetComponent<EnigmaComponent>();
            }
        }

        // Update is called once per frame
        void Update()
        {
            // While firstActivation is set, switch once to animName. When only trigger is set,
            // this object is destroyed.
            if (e != null && e.firstActivation)
            {
                //Not changing every frame state :> 
                if (s.AnimationName != animName)
                {
                    // With playSound, the first frame starts the audio and the next frame, seeing
                    // it play, switches the animation and clears the flag. The sound therefore
                    // leads by one frame.
                    if (playSound)
                    {
                        AudioSource aus = GetComponent<AudioSource>();
                        if (aus.isPlaying)
                        {
                            s.loop = isLooping;
                            s.AnimationName = animName;
                            playSound = false;
                        }
                        else
                        {
                            aus.Play();
                        }
                    }
                    else
                    {
                        s.loop = isLooping;
                        s.AnimationName = animName;
                    }
                }
            }
            else if (e != null && e.trigger)
            {
                Destroy(this.gameObject);
            }
        }

        /// <summary>
        /// 1 turns looping on; any other value turns it off.
        /// </summary>
        public void changeLoop(int loop)
        {
            if (loop == 1)
            {
                s.loop = true;
            }
            else
            {
                s.loop = false;
            }
        }

        public void changeAnimation(string n)
        {
            s.AnimationName = n;
        }

    }
}
