/*
 * On each click while the linked action component is active, cycles the object's sprite through
 * imgs and wraps after nbMaxCombi images. The collider added in Start lets the object receive
 * mouse clicks.
 */
using UnityEngine;
using Goetia;
		
public class CombiComponent : MonoBehaviour
{
	public int nbMaxCombi;

	public string path;
	private SpriteRenderer Renderer;

	public string[] imgs;

	public Goetia.ActionCodeComponentBase actionCodeComponent;

	public int index;

	// Use this for initialization
	void Start ()
	{
		gameObject.AddComponent<PolygonCollider2D>();
		Renderer = gameObject.GetComponent<SpriteRenderer>();
	}
	
	void OnMouseDown()
	{
		if(actionCodeComponent.Active) {
			index = (index + 1)%nbMaxCombi;
			Renderer.sprite = Resources.Load(path+imgs[index], typeof(Sprite)) as Sprite;
		}
		
	}
}
