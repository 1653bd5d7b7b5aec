/*
 * After other updates each frame, clamps the main camera's x to within maxDistance of its starting
 * x and sets locked while clamping; e.g. start 10, maxDistance 2, camera at 12.5 returns to 12.
 */
using UnityEngine;

namespace Goetia{
	public class RestrainScrolling : MonoBehaviour
	{
		public float maxDistance = 2;
		Camera _camera;
		
		Vector3 startPosition;
		public Vector3 start;
		public bool locked = false;

		// Use this for initialization
		void Start ()
		{
			this._camera = Camera.main;
			this.startPosition = this._camera.transform.position;
			this.start = startPosition;
		}
		
		// Update is called once per frame
		void LateUpdate ()
		{
			float distance = this._camera.transform.position.x - startPosition.x;
			// Reset every frame, so locked reports only the current frame.
			this.locked = false;
			if (Mathf.Abs(distance) > this.maxDistance)
			{
				this.locked = true;
				Vector3 toMove = this._camera.transform.position;
				if(distance < 0){
					toMove.x = startPosition.x - this.maxDistance;
				}
				else{
					toMove.x = startPosition.x + this.maxDistance;
				}
				this._camera.transform.position = toMove;
			}
		}
	}
}
