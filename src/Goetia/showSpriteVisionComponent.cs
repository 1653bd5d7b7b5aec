/*
 * Reveals this object's sprite while the player's GhostieComponent has vision and the possessed
 * object's name contains objNameReq, fading its alpha at half speed. It fades the sprite out again
 * when that stops holding, unless the enigma is triggered. A triggered enigma at load shows
 * endSprite fully opaque and drops the animator controller. changeHitBox swaps the collider set on
 * reveal and back on hide, guarded by boxVisionOn.
 */
using UnityEngine;

namespace Goetia
{
    /*
     * Show a sprite : fade in and fade out on time.
     * */
    public class showSpriteVisionComponent : MonoBehaviour
    {
        public string objNameReq;
        public bool changeHitBox;
        public Sprite endSprite;


        private GameObject player;
        private SpriteRenderer renderer;
        private bool fadeIn, fadeOut, boxVisionOn;

        // Use this for initialization
        void Start()
        {
            this.player = GameObject.FindWithTag("Player");
            this.renderer = GetComponent<SpriteRenderer>();

            if (this.gameObject.GetComponent<EnigmaComponent>().trigger)
            {
                Animator anim = this.gameObject.GetComponent<Animator>();
                if (anim != null)
                    this.gameObject.GetComponent<Animator>().runtimeAnimatorController = null;

                if (this.renderer != null)
                {
                    this.renderer.sprite = this.endSprite;
                    this.renderer.color = new Color(1, 1, 1, 1);
                }

                if (this.changeHitBox)
                {
                    Collider2D[] colliders = this.gameObject.GetComponents<Collider2D>();
                    foreach (Collider2D b in colliders)
                        b.enabled = !b.enabled;
                }
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (this.player.GetComponent<GhostieComponent>().vision)
            {
                // A completed enigma that is not set to disable itself gets its collider back
                // whenever vision is on.
                if (this.gameObject.GetComponent<EnigmaComponent>().trigger && 
                    !this.gameObject.GetComponent<EnigmaComponent>().disableEnigmaIfCompleted &&
                    this.gameObject.GetComponent<Collider2D>().enabled == false)
                {
                    this.gameObject.GetComponent<Collider2D>().enabled = true;
                }

                PossessorComponent possessor = this.player.GetComponent<PossessorComponent>();
                // An empty objNameReq matches any possessed object, since every string contains
                // the empty string.
                if (possessor.Possessed != null && possessor.Possessed.name.Contains(this.objNameReq))
                {
                    if (this.renderer != null)
                    {
                        if (this.renderer.color.a < 1f)
                        {
                            // Alpha grows by half the frame time each frame, so a full fade from 0
                            // takes about two seconds; the RGB channels are reset to white.
                            this.renderer.color = new Color(1, 1, 1, this.renderer.color.a + Time.deltaTime /2.0f);
                            // The first collider is enabled here unless the set was already
                            // swapped; when the swap below follows, it flips that collider back
                            // off.
                            if (!this.changeHitBox || !this.boxVisionOn)
                                this.gameObject.GetComponent<Collider2D>().enabled = true;

                            if (this.changeHitBox && !this.boxVisionOn)
                            {
                                Collider2D[] colliders = this.gameObject.GetComponents<Collider2D>();
                                foreach (Collider2D b in colliders)
                                    b.enabled = !b.enabled;

                                this.boxVisionOn = true;

                            }
                        }
                    }
                }
                else
                {
                    // Once the enigma is triggered, the sprite is never faded out.
                    if (!this.gameObject.GetComponent<EnigmaComponent>().trigger && this.renderer != null)
                    {
                        if (this.renderer.color.a > 0f)
                        {
                            this.renderer.color = new Color(1, 1, 1, this.renderer.color.a - Time.deltaTime /2.0f);

                            // With changeHitBox, the first collider is disabled and then flipped
                            // back on below, while the others return to their state before the
                            // reveal.
                            if (!this.changeHitBox || this.boxVisionOn)
                                this.gameObject.GetComponent<Collider2D>().enabled = false;

                            if (this.changeHitBox && this.boxVisionOn)
                            {
                                Collider2D[] colliders = this.gameObject.GetComponents<Collider2D>();
                                foreach (Collider2D b in colliders)
                                    b.enabled = !b.enabled;

                                this.boxVisionOn = false;

                            }
                        }
                    }
                }
            }
        }
    }
}
