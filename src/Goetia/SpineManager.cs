/*
 * Wraps the SkeletonAnimation on the same object with play helpers that the scene animators build
 * on. Each play sets the loop flag and animation name, then fires the clip of an
 * InstantiateAudioSource on the skeleton's object, if there is one. Delayed or conditional plays
 * go through the WaitThenPlay coroutine.
 */
using System;
using UnityEngine;
using System.Collections;

namespace Goetia
{
    public class SpineManager : MonoBehaviour
    {
        public SkeletonAnimation spine;
        InstantiateAudioSource audioSource;

        protected virtual void Awake()
        {
            // Awake replaces any inspector value, and it runs before any Start, so subclasses can
            // use spine there.
            spine = GetComponent<SkeletonAnimation>();
        }

        protected virtual void Start()
        {
        }

        public void PlayLooping(string animation)
        {
            spine.loop = true;
            spine.AnimationName = animation;
            audioSource = spine.GetComponent<InstantiateAudioSource>();
            if (audioSource != null)
                audioSource.playClip();
        }

        public void PlayOnce(string animation)
        {
            spine.loop = false;
            spine.AnimationName = animation;
            audioSource = spine.GetComponent<InstantiateAudioSource>();
            if (audioSource != null)
                audioSource.playClip();
        }

        public void ForcePlayOnce(string animation)
        {
            spine.loop = false;
            // Clearing the name now and setting the animation a frame later sets it afresh, even
            // when it is already current; an empty animation just leaves it cleared.
            spine.AnimationName = string.Empty;
            StartCoroutine(WaitThenPlay(null, animation, false, null));
        }

        public void PlayAfter(string play, string after, bool looping)
        {
            // Each call adds a handler that is never removed. Once the after animation ends, play
            // starts next frame, but only if the name is still after or null, so a play started in
            // between is not overridden.
            spine.state.End += (Spine.AnimationState state, int n) =>
            {
                if (spine.AnimationName == after)
                    StartCoroutine(WaitThenPlay(null, play, looping, () =>
                    {
                        return spine.AnimationName == null || spine.AnimationName == after;
                    }));
            };
        }

        public void PlayDelayed(float delay, string animation, bool looping, Func<bool> cdt)
        {
            StartCoroutine(WaitThenPlay(delay, animation, looping, cdt));
        }

        protected IEnumerator WaitThenPlay(float? delay, string animation, bool looping, Func<bool> cdt)
        {
            // A null delay waits exactly one frame; a null cdt plays unconditionally.
            if (!delay.HasValue)
                yield return null;
            else yield return new WaitForSeconds(delay.Value);
            if (cdt == null || cdt())
            {
                if (looping)
                    PlayLooping(animation);
                else
                    PlayOnce(animation);
            }
        }

        public void SetAllSlotsColor(Color c)
        {
            foreach (Spine.Slot slot in spine.skeleton.slots)
            {
                slot.SetColor(c);
            }
        }

        public void SetSlotsColor(string[] slots, Color c)
        {
            foreach (string slot in slots)
            {
                spine.skeleton.FindSlot(slot).SetColor(c);
            }
        }
    }
}
