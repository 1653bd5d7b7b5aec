/*
 * Spawns a one-shot wave animation at the top edge of this box collider wherever a collider enters
 * or leaves it. It spawns at most once per wavesInterval seconds, and each wave is destroyed when
 * its animation ends.
 */
using UnityEngine;

namespace Goetia
{
    public class WaterWaveTrigger : MonoBehaviour
    {
        public GameObject wavePrefab;

        public float wavesInterval = 1f;
        float lastWave;

        BoxCollider2D box;

        // Use this for initialization
        void Start()
        {
            box = GetComponent<BoxCollider2D>();
        }

        void OnTriggerEnter2D(Collider2D collider)
        {
            StartWave(collider.gameObject.transform.position);
        }

        void OnTriggerExit2D(Collider2D collider)
        {
            StartWave(collider.gameObject.transform.position);
        }

        void StartWave(Vector3 pos)
        {
            if (Time.time - lastWave < wavesInterval)
                return;

            // The wave sits just under the box's top edge: with the object at y 0, offset 0 and
            // height 2, y is 0.988. x stays the collider's.
            pos.y = transform.position.y + box.offset.y + box.size.y / 2f - 0.012f;

            GameObject wave = Instantiate(wavePrefab);
            wave.transform.position = pos;

            SpineManager wavesm = wave.GetComponent<SpineManager>();
            wavesm.PlayOnce("wave_2");
            wavesm.spine.state.End += (Spine.AnimationState state, int n) =>
            {
                Destroy(wave);
            };

            lastWave = Time.time;
        }
    }
}
