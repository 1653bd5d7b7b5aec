/*
 * Keeps a non-possessible object's Glow and ObjSprite children on the temporary sorting layer and
 * orders given in the tempo fields, and puts them back once the object becomes possessible. Start
 * records the sprite and glow orders before overwriting them, and removes itself at once if the
 * object is already possessible. Update restores the saved orders and the "Character" layer,
 * re-enables glow-in-front and removes the component.
 */
using UnityEngine;

namespace Goetia {
    public class ObjectInContainerComponent : MonoBehaviour {

        public string tempoLayer;
        public int tempoOrderSprite;
        public int tempoOrderGlow;

        static string LAYER = "Character";
        string layer;
        int orderSprite;
        int orderGlow;

        SpriteRenderer glow;
        SpriteRenderer objSprite;
        GoetiaComponent gc;

        // Use this for initialization
        void Start() {
            glow = transform.FindChild("Glow").GetComponent<SpriteRenderer>();
            objSprite = transform.FindChild("ObjSprite").GetComponent<SpriteRenderer>();
            gc = GetComponent<GoetiaComponent>();

            // The layer restored later is always "Character", whatever layer the sprites had
            // before.
            layer = LAYER;

            if (gc.isPossessible) {
                gc.gameObject.GetComponent<PosessibleComponent>().disablePutGlowInFront = false;
                Destroy(this);
            } else {
                gc.gameObject.GetComponent<PosessibleComponent>().disablePutGlowInFront = true;
                glow.sortingLayerName = tempoLayer;
                objSprite.sortingLayerName = tempoLayer;
                orderSprite = objSprite.sortingOrder;
                objSprite.sortingOrder = tempoOrderSprite;
                orderGlow = glow.sortingOrder;
                glow.sortingOrder = tempoOrderGlow;
            }
        }

        // Update is called once per frame
        void Update() {
            if (gc.isPossessible && glow.sortingLayerName != layer) {
                glow.sortingLayerName = layer;
                objSprite.sortingLayerName = layer;
                glow.sortingOrder = orderGlow;
                objSprite.sortingOrder = orderSprite;
                gc.gameObject.GetComponent<PosessibleComponent>().disablePutGlowInFront = false;
                Destroy(this);
            }
        }
    }

}
