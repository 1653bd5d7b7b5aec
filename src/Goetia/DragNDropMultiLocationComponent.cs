/*
 * A variant that snaps onto any matching location but sets isOk only for realCorrectLocation. It
 * drags without the click-to-rotate delay, the per-frame enigma trigger or the occupied-spot
 * check.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Goetia
{
	public class DragNDropMultiLocationComponent : DragNDropComponent
	{
		

		public override void Start()
		{
			base.Start ();
		}

		public override void OnMouseDrag()
		{
			if (!disableDragNDrop)
			{
				if (mouseIsUp == true)
				{
					mouseIsUp = false;
				}
				isOk = false;
			
				curPosition = (Camera.main).ScreenToWorldPoint(Input.mousePosition);

				transform.position = new Vector3(curPosition.x, curPosition.y, transform.position.z);
				
			}
		}

		void OnTriggerStay2D(Collider2D other)
		{
			// Unlike the base class, this does not check isOk first. Without realCorrectLocation,
			// isOk is never set here.
			if (mouseIsUp && other.tag == "MiniGameLocation" && other.name.Contains(gameObject.name) && !disableDetection)
			{
				correctLocation = other.gameObject;
				mouseIsUp = false;
				if (realCorrectLocation != null)
				{
					if (other.name == realCorrectLocation.name)
					{
						Debug.Log ("okCorrect");
						isOk = true;
					}
				}

					setToCorrectPosition ();


			}
		}
}

}
