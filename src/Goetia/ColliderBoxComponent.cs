/*
 * Trigger zone that sends possessible objects behind the scene. While a child collider of a
 * Posessible-tagged object stays inside, the object's ObjSprite and glow renderers move to the
 * Background sorting layer and its glow-in-front behaviour is disabled. On exit both return to
 * Foreground and the flag is cleared.
 */
using UnityEngine;

namespace Goetia
{
	public class ColliderBoxComponent : MonoBehaviour
	{
		void OnTriggerStay2D(Collider2D other) {
			// Check if collision with a posessible item
			if(other.transform.parent != null
				&& other.transform.parent.tag == "Posessible") {
				
				GameObject objP = other.transform.parent.gameObject;
				objP.GetComponent<PosessibleComponent>().disablePutGlowInFront = true;
				// This expects the possessible object to have an ObjSprite child and a
				// glowEffectComponent below it.
				SpriteRenderer renderer = objP.transform.FindChild("ObjSprite").GetComponent<SpriteRenderer>();
				glowEffectComponent glow = objP.GetComponentInChildren<glowEffectComponent>();

				renderer.sortingLayerName = "Background";
				glow.GetComponent<SpriteRenderer>().sortingLayerName = "Background";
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

			}
		}
	}
}
