/*
 * Replays a bug's non-looping path animation indefinitely, each time after a random pause, tinted
 * with color. The End handler clears the animation and schedules the next play, so each run leads
 * to the next.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Goetia
{
    public class BugAnimator : SpineManager
    {
        public int path = 1;
        public Color color = Color.white;

        /// <summary>
        /// Shared by every bug: the first scheduling after startup or a level load waits 2 to 7
        /// seconds instead of 10 to 40.
        /// </summary>
        protected static bool first = true;

        // Use this for initialization
        protected override void Start()
        {
            base.Start();

            spine.loop = false;
            spine.state.End += (Spine.AnimationState state, int n) =>
            {
                ForcePlayOnce(string.Empty);
                PlayDelayedRandomAnimation();
            };

            SetAllSlotsColor(color);

            ForcePlayOnce(string.Empty);
            PlayDelayedRandomAnimation();
        }

        void PlayDelayedRandomAnimation()
        {
            float delay = 10f + 30f * UnityEngine.Random.value;
            if (first)
            {
                delay = 2f + 5f * UnityEngine.Random.value;
                first = false;
            }
            StartCoroutine(WaitThenPlay(delay, "path_" + path, false, null));
        }

        private void OnLevelWasLoaded()
        {
            first = true;
        }
    }
}
