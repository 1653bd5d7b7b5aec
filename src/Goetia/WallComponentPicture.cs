/*
 * Runs the base wall setup, then after 0.1 seconds enables this wall's collider and rescans the A*
 * graph, so the wall starts blocking paths.
 */
using UnityEngine;
using System.Collections;

namespace Goetia
{
	public class WallComponentPicture : WallComponent
	{

		public override void Start ()
		{
			base.Start ();
			StartCoroutine ("waitThenActivateCollider");
		}
	
		IEnumerator waitThenActivateCollider ()
		{
			yield return new WaitForSeconds (0.1f);
			collider2d.enabled = true;
			AstarPath.active.Scan ();
			yield return null;
		}
	}
}
