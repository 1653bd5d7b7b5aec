/*
 * Moves a flock of Spine birds leftwards between the bottomLeft and topRight markers and wraps it
 * back to the right once it leaves. Start records the original speed, height and scale, which
 * Reset randomises around on each wrap. Start also launches a coroutine that staggers the child
 * birds' fly cycles.
 */
using System;
using UnityEngine;
using System.Collections;

namespace Goetia
{
    public class BirdFlockAnimator : MonoBehaviour
    {
        public float speed = 1f;

        SpineManager[] birds;
        float minX, maxX, originalSpeed, originalY, originalScale;

        // Use this for initialization
        void Start()
        {
            minX = GameObject.Find("bottomLeft").transform.position.x;
            maxX = GameObject.Find("topRight").transform.position.x;
            // These must be captured before Reset runs, since Reset derives height, scale and
            // speed from them rather than from the previous pass.
            originalSpeed = speed;
            originalY = transform.position.y;
            originalScale = transform.localScale.x;

            Reset();

            birds = gameObject.GetComponentsInChildren<SpineManager>();
            StartCoroutine(InitAnimations());
        }

        IEnumerator InitAnimations()
        {
            foreach (var spine in birds)
            {
                spine.PlayOnce("fly_cycle");
            }
            yield return new WaitForSeconds(0.1f);
            foreach (var spine in birds)
            {
                spine.ForcePlayOnce(string.Empty);
            }
            yield return new WaitForSeconds(0.1f);
            foreach (var spine in birds)
            {
                // Each bird waits its own random 0 to 1.5 seconds, so the loops start out of step.
                spine.PlayDelayed(UnityEngine.Random.value * 1.5f, "fly_cycle", true, null);
            }
        }

        // Update is called once per frame
        void Update()
        {
            Vector3 pos = transform.position;
            pos.x -= speed * Time.deltaTime;
            if (pos.x < minX - 1f)
            {
                Reset();
                // Re-reading the position picks up the new height Reset just set; reusing the old
                // pos would overwrite it. With minX -10, the flock wraps once x drops below -11
                // and reappears between maxX+1 and maxX+2.5.
                pos = transform.position;
                pos.x = maxX + 1f + UnityEngine.Random.value * 1.5f;
            }
            transform.position = pos;
        }

        void Reset() {
            Vector3 pos = transform.position;
            pos.y = originalY + UnityEngine.Random.value - 0.5f;
            transform.position = pos;
            float randomFactor = 1f + UnityEngine.Random.Range(-0.05f, 0.05f);
            transform.localScale = new Vector3(originalScale*randomFactor, originalScale*randomFactor, 1);
            speed = originalSpeed * (1f + UnityEngine.Random.Range(-0.02f, 0.02f));
        }
    }
}
