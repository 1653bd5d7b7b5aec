/*
 * Fades a group of sprites in, enables their click boxes, and on quit fades them out and destroys
 * the object. All sprites share one colour derived from elements[0], whose alpha rises or falls by
 * Time.deltaTime per frame, so each fade takes about one second.
 */
using UnityEngine;
namespace Goetia {
    public class miniGameShowSpritesComponent : MonoBehaviour {

        public GameObject[] elements;

        // mini game doesn't need to store parsable collider : all of them nee to be parsable by the player
        // need to be enbled at the very good moment
        public GameObject[] elementsBoxToActivate;

        bool fadeIn;
        bool fadeOut;

        // Use this for initialization
        void Start() {

            fadeIn = true;

            Debug.LogError("miniGameShowSpritesComponent should be replaced with MiniGameComponent");
        }

        // Update is called once per frame
        void Update() {
            if (fadeIn) {
                Color tempoColor = elements[0].GetComponent<SpriteRenderer>().color;
                // Every element gets elements[0]'s RGB with the new alpha: at alpha 0.5 and
                // deltaTime 0.02, the next alpha is 0.52.
                Color newColor = new Color(tempoColor.r, tempoColor.g, tempoColor.b, tempoColor.a + (1 * Time.deltaTime));

                foreach (GameObject go in elements) {
                    go.GetComponent<SpriteRenderer>().color = newColor;
                }

                if (elements[0].GetComponent<SpriteRenderer>().color.a >= 1) {
                    fadeIn = false;

                    // enable the action after the fade
                    foreach (GameObject go in elementsBoxToActivate) {
                        // Null entries are skipped; each remaining one needs a Collider2D.
                        if (go != null) {
                            go.GetComponent<Collider2D>().enabled = true;
                        }
                    }
                }
            }
            if (fadeOut)
            {
                Color tempoColor = elements[0].GetComponent<SpriteRenderer>().color;
                Color newColor = new Color(tempoColor.r, tempoColor.g, tempoColor.b, tempoColor.a - (1 * Time.deltaTime));

                foreach (GameObject go in elements) {
                    go.GetComponent<SpriteRenderer>().color = newColor;
                }

                if (elements[0].GetComponent<SpriteRenderer>().color.a <= 0) {
                    fadeOut = false;
                    // The whole GameObject is destroyed once alpha reaches 0.
                    Destroy(gameObject);
                }
            }
        }


        public void quit() {

            GameObject actionBarRef = GameObject.FindGameObjectWithTag("ActionBar");
            GameObject messageBoxRef = GameObject.FindGameObjectWithTag("MessageBox");

            // Quitting is refused while an action bar or a message box is open.
            if (actionBarRef == null && messageBoxRef == null) {
                fadeOut = true;
            }
        }
    }

}
