/*
 * Base behaviour for a mini-game panel. Start finds the enigma object by name and, if asked, pulls
 * the "exit" cross back inside the camera's view. Each frame, Update runs the fade-in, then
 * accepts Escape to quit, then runs the fade-out, which destroys the panel once no object tagged
 * MessageBox is left. Subclasses override Start, Update and quit and call the base versions; they
 * end the game by setting fadeOut or calling quit().
 */
using UnityEngine;
using UnityEngine.UI;

namespace Goetia
{
    public class MiniGameComponent : MonoBehaviour
    {
        public GameObject[] elements;
        public GameObject[] elementsBoxToActivate;
        public string enigmaName;
        public bool replaceCross;
        /// <summary>
        /// Looked up by GameObject.Find(enigmaName) in Start. Subclasses read EnigmaComponent and
        /// ActionStartMiniGame from it, so it must be an active object with that exact name.
        /// </summary>
        protected GameObject enigma;
        protected bool fadeIn;
        protected bool fadeOut;
        public bool isOk;
        protected SpriteRenderer mySprite;

        // Use this for initialization
        public virtual void Start()
        {
            fadeIn = true;
            enigma = GameObject.Find(enigmaName);
            mySprite = this.GetComponent<SpriteRenderer>();

            // The panel needs a child named "exit"; without one, FindChild returns null and
            // reading .gameObject throws.
            GameObject cross = this.transform.FindChild("exit").gameObject;

            BoxCollider2D crossBox = cross.GetComponent<BoxCollider2D>();

            // Finds the cross's top-right corner from its position plus half its collider size.
            // The collider size is in local units, so any scale on the cross is not applied.
            float crossTopRight_x = cross.transform.position.x + crossBox.size.x / 2f;
            float crossTopRight_y = cross.transform.position.y + crossBox.size.y / 2f;

            float cameraSize = Camera.main.orthographicSize;
            // For an orthographic camera, half the height is orthographicSize and half the width
            // is aspect times that. With size 5 and aspect 16/9, the right edge lies 8.89 units
            // right of the camera.
            float camTopRight_x = Camera.main.transform.position.x + Camera.main.aspect * cameraSize;
            float camTopRight_y = Camera.main.transform.position.y + cameraSize;

            if (replaceCross)
            {
                float x = cross.transform.position.x;
                float y = cross.transform.position.y;

                if (crossTopRight_x > camTopRight_x)
                {
                    // Moves the cross inward by its overshoot plus a 0.1 margin. A right edge at
                    // 9.2 against a camera edge at 8.89 shifts x left by 0.41.
                    x -= crossTopRight_x - camTopRight_x + 0.1f;
                }
                if (crossTopRight_y > camTopRight_y)
                {
                    y -= crossTopRight_y - camTopRight_y + 0.1f;
                }
                cross.transform.position = new Vector3(x, y, cross.transform.position.z);
            }
        }

        // Update is called once per frame
        public virtual void Update()
        {
            // Escape is ignored while either fade is running.
            if (!fadeIn && !fadeOut && Input.GetKeyUp(KeyCode.Escape))
                quit();
            if (fadeIn)
                FadeIn();
            if (fadeOut)
                FadeOut();
        }

        protected virtual void FadeIn()
        {
            Color temp = mySprite.color;
            // Alpha rises by deltaTime each frame, so going from 0 to 1 takes about one second.
            // Every element is given the panel's RGB along with the new alpha.
            Color newColor = new Color(temp.r, temp.g, temp.b, temp.a + (Time.deltaTime));
            foreach (GameObject go in elements)
            {
                // fix error
                SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
                // An element without a SpriteRenderer must carry a UI Image, or
                // GetComponent<Image>() returns null and setting its color throws.
                if (sr == null)
                {
                    go.GetComponent<Image>().color = newColor;
                }
                else
                {
                    go.GetComponent<SpriteRenderer>().color = newColor;
                }

            }
            mySprite.color = newColor;

            // Colliders in elementsBoxToActivate are switched on only once the panel is fully
            // opaque, so clicks cannot reach them during the fade-in.
            if (mySprite.color.a >= 1F)
            {
                fadeIn = false;
                foreach (GameObject go in elementsBoxToActivate)
                {
                    if (go != null)
                        go.GetComponent<Collider2D>().enabled = true;
                }
            }
        }

        protected virtual void FadeOut()
        {
            // The fade-out reads its starting color from elements[0], so elements must not be
            // empty and its first entry needs a SpriteRenderer.
            Color temp = elements[0].GetComponent<SpriteRenderer>().color;
            Color newColor = new Color(temp.r, temp.g, temp.b, temp.a - (Time.deltaTime));
            foreach (GameObject go in elements)
            {
                // fix error
                SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
                if (sr == null)
                {
                    go.GetComponent<Image>().color = newColor;
                }
                else
                {
                    go.GetComponent<SpriteRenderer>().color = newColor;
                }
            }
            this.GetComponent<SpriteRenderer>().color = newColor;

            if (elements[0].GetComponent<SpriteRenderer>().color.a <= 0F)
            {
                FadeOutFinished();
            }
        }

        protected virtual void FadeOutFinished()
        {
            // While a MessageBox-tagged object exists, fadeOut stays true, so FadeOut and this
            // check run again every frame until the box is gone.
            GameObject go = GameObject.FindGameObjectWithTag("MessageBox");
            if (go == null)
            {
                fadeOut = false;
                Destroy(this.gameObject);
            }
        }

        public void enableDisable(int mode)
        {
            // Mode 2 is treated as mode 0 before being passed to ActionStartMiniGame.
            if (mode == 2) mode = 0;
            ActionStartMiniGame action = enigma.GetComponent<ActionStartMiniGame>();
            if (action != null)
            {
                action.enableDisable(mode);
            }
        }

        public virtual void quit()
        {
            GameObject actionBar = GameObject.FindGameObjectWithTag("ActionBar");
            GameObject messageBar = GameObject.FindGameObjectWithTag("MessageBox");
            // The base quit starts the fade only when neither an ActionBar-tagged nor a
            // MessageBox-tagged object is found.
            if (actionBar == null &&
                messageBar == null)
            {
                fadeOut = true;
            }
        }
    }
}
