using UnityEngine;

/// <summary>
/// Scrolls the camera with objectToFollow, staying within the "topRight" and "bottomLeft" scene
/// markers.
/// </summary>
public class CameraFollowTarget : MonoBehaviour {

	public GameObject objectToFollow;
	
	private GameObject topRight;
	private GameObject bottomLeft;

	// Use this for initialization
	void Start () {
        // GameObject.Find returns null when no object has this name, so both markers must exist in
        // the scene.
        topRight = GameObject.Find("topRight");
        bottomLeft = GameObject.Find("bottomLeft");
	}
	
	// Update is called once per frame
	void Update () {

		// Piece of code to follow target only if it not too close to borders
		Ray cameraBottomLeft = Camera.main.ViewportPointToRay(new Vector3(0, 0, 0));
		Ray cameraTopRight = Camera.main.ViewportPointToRay(new Vector3(1, 1, 0));
		
		double cornerLeft = bottomLeft.transform.position.x;
		double cornerRight = topRight.transform.position.x;
		double cornerBottom = bottomLeft.transform.position.y;
		double cornerTop = topRight.transform.position.y;
		
		Vector3 pos = transform.position;
		// An axis follows the target only while both viewport corners, moved with the camera onto the
		// target, lie within the marker bounds on that axis.
		if(cameraBottomLeft.origin.x + objectToFollow.transform.position.x - pos.x >= cornerLeft)
			if(cameraTopRight.origin.x + objectToFollow.transform.position.x - pos.x <= cornerRight)
				pos.x = objectToFollow.transform.position.x;
		if(cameraBottomLeft.origin.y + objectToFollow.transform.position.y - pos.y >= cornerBottom)
			if(cameraTopRight.origin.y + objectToFollow.transform.position.y - pos.y <= cornerTop)
				pos.y = objectToFollow.transform.position.y;
		transform.position = pos;

	}
}
