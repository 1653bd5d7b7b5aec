/*
 * Final stage of the cat. If the cutscene is already saved but the end enigma is untriggered,
 * Start fires that enigma and destroys the whole object; otherwise, while the end enigma is
 * untriggered, it installs controller so the animation can play.
 */
using UnityEngine;

namespace Goetia
{
    //Control the cat animation when all enigma is unlocked
    public class SpineAnimatorCatLastPartComponent : SpineAnimatorCatFirstPartComponent
    {
        public RuntimeAnimatorController controller;

        public override void Start()
        {
            base.Start();
            if(gdm.CutScenes.Contains(cutsceneName) && enigmaEnd != null && !enigmaEnd.trigger)
            {
                enigmaEnd.activTrigg();
                Destroy(this.gameObject);
            }
            else if (!enigmaEnd.trigger)
            {
                animator.runtimeAnimatorController = controller;
            }

        }

        public override void Update()
        {
            base.Update();
        }
    }
}
