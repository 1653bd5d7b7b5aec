/*
 * Switches the inherited spine field among several SkeletonAnimations; SelectSpine also resets the
 * chosen one's timeScale to 1.
 */
using UnityEngine;

namespace Goetia
{
    public class MultipleSpineManager : SpineManager
    {
        public SkeletonAnimation[] Spines;

        public void SelectSpine(int index)
        {
            spine = Spines[index];
            spine.timeScale = 1;
        }

        public void ChangeTimeScale(float time)
        {
            spine.timeScale = time;
        }
    }
}
