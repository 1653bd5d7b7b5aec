/*
 * While travelling is on, each frame moves the main camera 1/80 of the remaining distance towards
 * cameraEndPosition, clamped by ReboundCameraTravelling, and a clamped axis also becomes the new
 * target.
 */
using UnityEngine;
namespace Goetia{
public class AnimatorTravellingComponent : MonoBehaviour {

	public Vector3 cameraEndPosition;
	protected bool TravelingCamera;

	public void startTraveling(int start){
		// Any nonzero argument starts travelling.
		if (start == 0) {
			TravelingCamera = false;
		} else {
			TravelingCamera = true;
		}
	}
	public virtual void Update () {
		if (TravelingCamera) {
			Vector3 direction = cameraEndPosition - Camera.main.transform.position;
			float magnitude = direction.magnitude;
			direction.Normalize ();
			Vector3 endPosition = Camera.main.transform.position + direction * magnitude / 80f;
			Vector3 reboundPosition = ReboundCameraTravelling.ReboundCamera (endPosition);
			if (reboundPosition.x != endPosition.x) {
				endPosition.x = reboundPosition.x;
				cameraEndPosition.x = reboundPosition.x;
			}
			if (reboundPosition.y != endPosition.y) {
				endPosition.y = reboundPosition.y;
				cameraEndPosition.y = reboundPosition.y;
			}
			Camera.main.transform.position = endPosition;
			// magnitude is the gap before this frame's move: a gap of 8 moves the camera 0.1, and
			// travelling stops once the gap is under 0.05.
			if (magnitude < 0.05f) {
				TravelingCamera = false;
			}
		}
	}
}
}
