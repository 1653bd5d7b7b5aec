/*
 * Translates this object in local space by x times speed times altHorizontale, and by y times
 * speed times altVerticale.
 */
using UnityEngine;

public class ParallaxComponent : MonoBehaviour
{
	public float speed;
	public float altHorizontale;
	public float altVerticale;

	public void move (float x, float y){
		gameObject.transform.Translate (new Vector3(x * speed * altHorizontale, y * speed * altVerticale, 0f));
	}
}
