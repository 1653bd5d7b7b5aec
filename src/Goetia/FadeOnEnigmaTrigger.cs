/*
 * Fades this sprite from opaque white to transparent over duration seconds once the referenced
 * enigma is solved. If the enigma is already solved at Start, the sprite turns transparent at
 * once, and fading is set so no coroutine starts.
 */
using System.Collections;
using UnityEngine;

namespace Goetia
{
    public class FadeOnEnigmaTrigger : MonoBehaviour
    {
        public EnigmaComponent enigma;

        public float duration = 1.5f;

        SpriteRenderer sprite;

        bool fading;

        void Start()
        {
            sprite = GetComponent<SpriteRenderer>();
            if(enigma.trigger)
            {
                sprite.color = new Color(1, 1, 1, 0);
                fading = true;
            }
        }

        void Update()
        {
            if(enigma.trigger)
            {
                Fade();
            }
        }

        void Fade()
        {
            if (fading)
                return;

            StartCoroutine(__Fade());
        }

        IEnumerator __Fade()
        {
            fading = true;

            float t = 0;
            Color from = Color.white;
            Color to = new Color(1, 1, 1, 0);
            while (t <= 1)
            {
                sprite.color = Color.Lerp(from, to, t);
                // t grows by deltaTime/duration, so with duration 1.5 the fade lasts about 1.5 s;
                // the assignment after the loop pins alpha at 0.
                t += Time.deltaTime / duration;
                yield return null;
            }
            sprite.color = to;
        }
    }
}
