/*
 * Keeps a crow looping its base animation. After random pauses of 10 to 40 seconds it plays move
 * or turn once, and PlayAfter returns it to the idle loop. The crow number picks the set, so crow
 * 2 uses base_2, move_2 and turn_2.
 */
using System;
using UnityEngine;

namespace Goetia
{
    public class CrowAnimator : SpineManager
    {
        public int crow = 1;

        bool scheduled = false;

        // state machine
        string moveAnimation, turnAnimation, idleAnimation;

        // Use this for initialization
        protected override void Start()
        {
            base.Start();

            scheduled = false;

            moveAnimation = "move_" + crow;
            turnAnimation = "turn_" + crow;
            idleAnimation = "base_" + crow;

            spine.state.End += (Spine.AnimationState state, int n) =>
            {
                if (spine.AnimationName != idleAnimation)
                    PlayDelayedRandomAnimation();
                else
                    scheduled = false;

            };

            PlayAfter(idleAnimation, moveAnimation, true);
            PlayAfter(idleAnimation, turnAnimation, true);

            PlayLooping(idleAnimation);

            PlayDelayedRandomAnimation();
        }

        void PlayDelayedRandomAnimation()
        {
            // scheduled stops a second delayed play from being queued; only an End event arriving
            // while idle is the current animation clears it.
            if (scheduled)
                return;

            scheduled = true;

            // play random animation
            int r = UnityEngine.Random.Range(0, 2);
            string anim = r == 0 ? "move_" : "turn_";
            float delay = 10f + 30f * UnityEngine.Random.value;
            StartCoroutine(WaitThenPlay(delay, anim + crow, false, null));
        }
    }
}
