/*
 * Applies the color field as a tint to every slot of the attached SkeletonAnimation's skeleton
 * once, at start.
 */
using UnityEngine;

namespace Goetia
{
    public class ChangeSpineTint : MonoBehaviour
    {
        public Color color = Color.white;

        // Use this for initialization
        void Start()
        {
            SkeletonAnimation skeletonAnimation = GetComponent<SkeletonAnimation>();
            foreach (Spine.Slot slot in skeletonAnimation.skeleton.slots)
            {
                slot.SetColor(color);
            }
        }
    }
}
