/*
 * Trigger zone that fills the linked ActionLiftComponent's objToLift list with possessible
 * objects. A child collider of a Posessible-tagged object on layer 23 adds the object once, while
 * one on layer 18 brings its sprites to Foreground and takes it out of the list. Leaving the zone
 * resets sorting and the glow flag and removes the object.
 */
using UnityEngine;

namespace Goetia {
	public class ColliderLiftComponent : MonoBehaviour
	{
		public GameObject lift;

		private ActionLiftComponent actionLift;

		void Start() {
			actionLift = lift.GetComponent<ActionLiftComponent>();
		}

		void OnTriggerStay2D(Collider2D other) {
			// Check if collision with a posessible item
			if(other.transform.parent != null && other.transform.parent.tag == "Posessible") {

				GameObject objP = other.transform.parent.gameObject;
				if(other.gameObject.layer == 23) {
					// This check is needed because Stay fires every physics step, and without it
					// the list would collect duplicates.
					if(!actionLift.objToLift.Contains(objP)) {
						actionLift.objToLift.Add(objP);
					}
				} else if(other.gameObject.layer == 18) {
					SpriteRenderer renderer = objP.transform.FindChild("ObjSprite").GetComponent<SpriteRenderer>();
					glowEffectComponent glow = objP.GetComponentInChildren<glowEffectComponent>();
					renderer.sortingLayerName = "Foreground";
					glow.GetComponent<SpriteRenderer>().sortingLayerName = "Foreground";
					if(actionLift.objToLift.Contains(objP))
						actionLift.objToLift.Remove(objP);
				}
			}
		}

		void OnTriggerExit2D(Collider2D other) {
			// Check if collision with a posessible item
			if(other.transform.parent != null
				&& other.transform.parent.tag == "Posessible") {
				
				GameObject objP = other.transform.parent.gameObject;
				objP.GetComponent<PosessibleComponent>().disablePutGlowInFront = false;
				SpriteRenderer renderer = objP.transform.FindChild("ObjSprite").GetComponent<SpriteRenderer>();
				glowEffectComponent glow = objP.GetComponentInChildren<glowEffectComponent>();
				renderer.sortingLayerName = "Foreground";
				glow.GetComponent<SpriteRenderer>().sortingLayerName = "Foreground";
				// List Remove returns false when the item is absent, so removing an object that
				// was never added does nothing.
				actionLift.objToLift.Remove(objP);
			}
		}
	}
}
