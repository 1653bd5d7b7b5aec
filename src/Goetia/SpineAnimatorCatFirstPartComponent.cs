/*
 * Extends the attic cat for the first part of the ending. If the end enigma is already triggered
 * at load, Start skips the animation and shows the cat in its final pose at 60% alpha, looping
 * endAnim. Whenever isEnd is set, either by Start or by the base ending, Update snaps the cat to
 * endPosition and drops the animator controller. It then enables the sibling
 * SpineAnimatorCatLastPartComponent and removes itself.
 */
using UnityEngine;
using System.Collections;

namespace Goetia
{
    //Control the cat animation when nearly all enigma is unlocked
    public class SpineAnimatorCatFirstPartComponent : SpineAnimatorCatAtticController
    {
        public string endAnim;
        protected Transform cat;
        SpineAnimatorCatLastPartComponent anim;
        public Vector3 endPosition;
        public bool flipAtEnd;

        public override void Start()
        {
            base.Start();
            cat = this.transform.FindChild("cat");
            anim = GetComponent<SpineAnimatorCatLastPartComponent>();
            if (enigmaEnd.trigger)
            {
                animator.runtimeAnimatorController = null;
                cat.localPosition = this.endPosition;
                cat.GetComponent<MeshRenderer>().material.color = new Color(1, 1, 1, 0.6f);
                this.GetComponentInChildren<SkeletonAnimation>().loop = true;
                this.GetComponentInChildren<SkeletonAnimation>().AnimationName = endAnim;
                this.isEnd = true;
                if (flipAtEnd)
                {
                    this.Flip();
                }
            }
        }

        public override void Update()
        {
            base.Update();
            if (isEnd)
            {
                cat.localPosition = endPosition;
                animator.runtimeAnimatorController = null;

                anim.enabled = true;
                isEnd = false;
                Destroy(this);
            }

        }

        /// <summary>
        /// Waits 0.1 seconds, mirrors the cat, then removes this component.
        /// </summary>
        IEnumerator DelayFlip()
        {
            yield return new WaitForSeconds(0.1f);
            Vector3 s = cat.localScale;
            s.x *= -1.0f;
            cat.localScale = s;
            yield return null;
            Destroy(this);
        }

        /// <summary>
        /// Negating the x scale mirrors the cat, so two calls restore it.
        /// </summary>
        public void Flip()
        {
            Vector3 s = cat.localScale;
            s.x *= -1.0f;
            cat.localScale = s;
        }
    }
}
