/*
 * Public helpers that take a string or int: they forward animation and loop changes to the
 * SpineController in the children, set the player's sorting layer and order, and fire an enigma by
 * object name. The cutscene black-bar toggles are kept for subclasses.
 */
using UnityEngine;

namespace Goetia
{
    //Control cutscene state, animation of the cutscene, time of the enigmas unlocks and utilities
    public class SpineAnimatorFunctionController : MonoBehaviour
    {
        public void changeAnimation(string name)
        {
            GetComponentInChildren<SpineController>().changeAnimation(name);
        }

        public void changeLoop(int loop)
        {
            GetComponentInChildren<SpineController>().changeLoop(loop);
        }

        protected void startBlackBar()
        {
            // Both bars are found by object name and slide in or out through their Animator's goIn
            // bool.
            GameObject.Find("blackDown").GetComponent<Animator>().SetBool("goIn", true);
            GameObject.Find("blackUp").GetComponent<Animator>().SetBool("goIn", true);
        }

        protected void stopBlackBar()
        {
            GameObject.Find("blackDown").GetComponent<Animator>().SetBool("goIn", false);
            GameObject.Find("blackUp").GetComponent<Animator>().SetBool("goIn", false);
        }

        public void changeGhostieLayer(string layer)
        {
            GameObject ghostie = GameObject.FindGameObjectWithTag("Player");
            ghostie.transform.FindChild("ghostieSprite").GetComponent<SpriteRenderer>().sortingLayerName = layer;
            ghostie.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = layer;

        }

        public void changeGhostieOrderLayer(int order)
        {
            GameObject ghostie = GameObject.FindGameObjectWithTag("Player");
            ghostie.transform.FindChild("ghostieSprite").GetComponent<SpriteRenderer>().sortingOrder = order;
            // Particles sit one order above the sprite; for example, order 5 draws them at 6.
            ghostie.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder = order + 1;

        }

        public void ActiveEnigma(string name)
        {
            EnigmaComponent e = GameObject.Find(name).GetComponent<EnigmaComponent>();
            // The component is enabled only around activTrigg and is left disabled afterwards.
            e.enabled = true;
            GameObject.Find(name).GetComponent<EnigmaComponent>().activTrigg();
            e.enabled = false;
        }
    }
}
