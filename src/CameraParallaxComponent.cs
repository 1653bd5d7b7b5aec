/*
 * Slides this object along x between leftPosition and rightPosition in step with the main camera's
 * x. The camera's x is read as a clamped 0..1 fraction of its travel between the level's left and
 * right limits, which are captured once in Start.
 */
using UnityEngine;

public class CameraParallaxComponent : MonoBehaviour
{
	public float leftPosition;
	public float rightPosition;
	public Transform rightLimit;

	private float minX;
	private float maxX;
	private float hw;

	private float range;
	
	// Use this for initialization
	void Start ()
	{
		hw = Camera.main.orthographicSize * Camera.main.aspect;

		if (rightLimit != null)
		{
			maxX = rightLimit.position.x;
		}
		else
		{
			GameObject topRight = GameObject.Find("topRight");
			maxX = topRight.transform.position.x;
		}

		GameObject bottomLeft = GameObject.Find("bottomLeft");
		minX = bottomLeft.transform.position.x;

		// This is the travel of the camera centre, with half the view width kept off each edge:
		// with minX 0, maxX 20 and hw 5, range is 10.
		range = (maxX - hw) - (minX + hw);
	}
	
	// Update is called once per frame
	void Update ()
	{
		float pctX = ((Camera.main.transform.position.x - minX - hw) / range);
		if(pctX < 0) { pctX = 0; }
		else if(pctX > 1) { pctX = 1; }

		float t = (rightPosition - leftPosition) * pctX + leftPosition;

		Vector3 pos = transform.position;
		pos.x = t;
		transform.position = pos;
	}
}
