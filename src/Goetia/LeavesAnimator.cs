/*
 * Spawns a leafPrefab instance every leafDelay seconds at a random x between the bottomLeft and
 * topRight markers, at a fixed y of -11. Each leaf is destroyed when its Spine animation ends.
 */
using System;
using UnityEngine;

namespace Goetia
{
    public class LeavesAnimator : MonoBehaviour
    {
        public float leafDelay = 5f;
        public GameObject leafPrefab;

        float lastLeaf;

        // Update is called once per frame
        void Update()
        {
            // lastLeaf starts at 0, so the first leaf appears as soon as Time.time passes
            // leafDelay.
            if (Time.time - lastLeaf > leafDelay)
                SpawnLeaf();
        }

        void SpawnLeaf()
        {
            GameObject bottomLeft = GameObject.Find("bottomLeft");
            GameObject topRight = GameObject.Find("topRight");

            GameObject leaf = Instantiate(leafPrefab);
            float maxX = topRight.transform.position.x;
            float minX = bottomLeft.transform.position.x;
            float randomX = UnityEngine.Random.Range(minX, maxX);
            float posY = -11f;
            leaf.transform.SetParent(this.gameObject.transform);
            leaf.transform.position = new Vector3(randomX, posY, 0);

            SpineManager spine = leaf.GetComponent<SpineManager>();
            spine.spine.state.End += (Spine.AnimationState state, int n) =>
            {
                Destroy(leaf);
            };
            int r = 0;
            // One draw in three picks leave_1 to leave_4 uniformly; otherwise leave_5 plays, so it
            // shows two thirds of the time.
            int r2 = UnityEngine.Random.Range(0, 3);
            if (r2 == 0)
                r = UnityEngine.Random.Range(1, 5);
            else r = 5;
            spine.ForcePlayOnce("leave_" +r);

            lastLeaf = Time.time;
        }
    }
}
