/*
 * Gives the parent DragNDropComponent a separate detection collider. After the parent is released
 * over a collider tagged MiniGameLocation whose name contains the parent's name, it records that
 * location, sets isOk when the location counts as correct, and snaps the parent onto it.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Goetia
{
	public class DetectorComponent : MonoBehaviour
	{

		public DragNDropComponent parent;
		public bool decreaseLayerIfOk;



		void OnTriggerStay2D (Collider2D other)
		{
			if (parent.MouseIsUp && other.tag == "MiniGameLocation" && other.name.Contains(parent.name))
			{
				
				parent.correctLocation = other.gameObject;
				parent.MouseIsUp = false;
				
				// When realCorrectLocation is set, only the location with that name sets isOk. Any
				// other matching location still receives the piece.
				if (parent.realCorrectLocation != null) {
					if (other.name == parent.realCorrectLocation.name) {
						parent.isOk = true;

					}			
				} else {
					parent.isOk = true;
				}
				if (decreaseLayerIfOk) {
					SpriteRenderer sr = parent.GetComponent<SpriteRenderer> ();
					sr.sortingOrder = sr.sortingOrder - 1;
				}
				if (parent.disableColliderWhenOk) {
					parent.GetComponent<Collider2D> ().enabled = false;
				}
				parent.setToCorrectPosition(true);
			}
		}
	}
}
