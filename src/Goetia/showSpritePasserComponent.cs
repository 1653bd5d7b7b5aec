/*
 * Shows ferrymanSprite while the player's GhostieComponent has passer set and the required object
 * is possessed, and hides it again while this object's enigma is untriggered. If the enigma is
 * already triggered at load, the animator controller is dropped and the sprite is shown. With
 * changeHitBox, the colliders on this object are flipped when the sprite appears and flipped back
 * when it hides, with boxVisionOn tracking which set is active.
 */
using UnityEngine;

namespace Goetia
{
    /*
     * Show a sprite while the player has the passer ability and possesses the required object.
     * */
    public class showSpritePasserComponent : MonoBehaviour
    {
        public string objNameReq;
        public GameObject ferrymanSprite;
        public bool changeHitBox;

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
				if (this.gameObject.GetComponent<Animator>() != null)
	               this.gameObject.GetComponent<Animator>().runtimeAnimatorController = null;
                
                if (this.renderer != null)
                    this.ferrymanSprite.SetActive(true);

                if (this.changeHitBox)
                {
                    Collider2D[] colliders = this.gameObject.GetComponents<Collider2D>();
                    // Flipping swaps which colliders are on; for example, one enabled and one
                    // disabled collider trade places.
                    foreach (Collider2D b in colliders)
                        b.enabled = !b.enabled;
                }
            }

        }

        // Update is called once per frame
        void Update()
        {
            if (this.player.GetComponent<GhostieComponent>().passer)
            {
                PossessorComponent possessor = this.player.GetComponent<PossessorComponent>();
                // && binds tighter than ||, so the test passes when objNameReq is empty or when
                // the possessed object's name contains it.
                if (this.objNameReq != string.Empty && possessor.Possessed != null && possessor.Possessed.name.Contains(this.objNameReq)
                || this.objNameReq == string.Empty)
                {
                    if (!ferrymanSprite.activeInHierarchy)
                    {
                        ferrymanSprite.SetActive(true);

                        // This enables the first Collider2D before the flip, so with changeHitBox
                        // that collider ends disabled and the others change state.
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
                else
                {
                    // A triggered enigma keeps the sprite shown, and while passer is off nothing
                    // changes.
                    if (!this.gameObject.GetComponent<EnigmaComponent>().trigger && this.ferrymanSprite.activeInHierarchy)
                    {
                        this.ferrymanSprite.SetActive(false);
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
