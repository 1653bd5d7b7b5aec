/*
 * Keeps this object on another object, link, shifted by link's 2D collider offset, and shows its
 * sprite white while that collider is enabled and clear while it is disabled. init must be called
 * for the offset and the colour switching to take effect; until then the object follows link with
 * no offset.
 */
using UnityEngine;

namespace Goetia {
    public class LinkTwoObjects : MonoBehaviour {

        public GameObject link;

        private Collider2D collider2d;
        private SpriteRenderer sprite;

        public void init() {
            this.collider2d = link.GetComponent<Collider2D>();
            this.sprite = GetComponent<SpriteRenderer>();
        }
        void Update() {
            //On suit le lien (déplacement de l'objet auquel il est lié) :
            if (link != null) {
                //lien axe x :
                if (link.transform.position.x != this.transform.position.x) {
                    // Each axis is updated separately, and only when it differs; with a nonzero
                    // offset the positions never match, so the axis is rewritten on every frame.
                    float offsetX = 0;
                    if (collider2d != null) {
                        offsetX = collider2d.offset.x;
                    }
                    // For example, link at x 2 with a collider offset of 0.5 puts this object at x
                    // 2.5.
                    this.transform.position = new Vector3(link.transform.position.x + offsetX, this.transform.position.y, this.transform.position.z);
                }
                //lien axe y :
                if (link.transform.position.y != this.transform.position.y) {
                    float offsetY = 0;
                    if (collider2d != null) {
                        offsetY = collider2d.offset.y;
                    }
                    this.transform.position = new Vector3(this.transform.position.x, link.transform.position.y + offsetY, this.transform.position.z);
                }

                //rendu :
                if (collider2d != null) {
                    // This runs only after init, so sprite has already been set.
                    if (collider2d.enabled) {
                        sprite.color = Color.white;
                    }
                    else {
                        sprite.color = Color.clear;
                    }
                }
            }
        }
    }
}
