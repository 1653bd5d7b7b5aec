/*
 * A portal whose BoxCollider2D is switched off once the mouse leaves it.
 */
using UnityEngine;

namespace Goetia
{
	public class PortalBackgroundComponent : PortalComponent
	{
		void OnMouseExit () {
			GetComponent<BoxCollider2D>().enabled = false;
		}
	}
}
