/*
 * Flies an owl across the scene at intervals. A coroutine counts down a delay shared by every owl,
 * then places the owl, plays fly once and moves it diagonally upwards while fly remains the
 * current animation.
 */
using System;
using UnityEngine;
using System.Collections;

namespace Goetia
{
    public class OwlAnimator : SpineManager
    {
        protected static float globalDelay = -1f; // global delay between two flights
        float minX, maxX, originalY;
        public float speedX = 8f, speedY = 3f;

        // Use this for initialization
        protected override void Start()
        {
            base.Start();

            minX = GameObject.Find("bottomLeft").transform.position.x;
            maxX = GameObject.Find("topRight").transform.position.x;
            originalY = transform.position.y;

            PlayFlight();
        }

        void PlayFlight()
        {
            StartCoroutine(Flight());
        }

        IEnumerator Flight()
        {
            while (true)
            {
                // -1 means no delay has been drawn yet. The first flight waits 5 to 10 seconds,
                // and each later one 25 to 55.
                if (globalDelay == -1f)
                {
                    globalDelay = 5f + UnityEngine.Random.value * 5f; // delay for this scene
                }
                globalDelay -= Time.deltaTime;
                if (globalDelay > 0f)
                {
                    yield return null;
                    continue;
                }

                globalDelay = 25f + UnityEngine.Random.value * 30f;

                // flip
                Vector3 pos = transform.position;
                pos.y = originalY;
                // 50% de chance de flip
                bool flipped = UnityEngine.Random.value < 0.5f;
                float direction = flipped ? -1f : 1f;
                spine.skeleton.FlipX = flipped;
                // The start lies 13 units behind a random point between the markers, against the
                // direction of travel. Flipped, a random x of 0 gives a start of 13 and leftward
                // flight.
                pos.x = UnityEngine.Random.Range(minX, maxX) - 13f * direction;
                transform.position = pos;

                // animate
                string animation = "fly";
                ForcePlayOnce(animation);
                // ForcePlayOnce sets fly only after a frame, so this yield lets it take effect
                // before the loop tests the name.
                yield return null;
                while (spine.AnimationName == animation)
                {
                    pos = transform.position;
                    pos.x += speedX * Time.deltaTime * direction;
                    pos.y += speedY * Time.deltaTime;
                    transform.position = pos;
                    yield return null;
                }
            }
        }
    }
}
