/*
 * Makes this object's renderer draw sortingOrderOffset above a chosen SpriteRenderer by copying
 * its sorting layer and order in Update and again in LateUpdate, so later changes in the frame are
 * picked up.
 */
using UnityEngine;

namespace Goetia{
	public class UpdateSortingLayer : MonoBehaviour
	{

		private Renderer _renderer;
		public SpriteRenderer sprite;
		public int sortingOrderOffset = 1;

		// Use this for initialization
		void Start ()
		{
			_renderer = GetComponent<Renderer> ();
		}
	
		// Update is called once per frame
		void Update ()
		{
			_renderer.sortingLayerName = sprite.sortingLayerName;
			// Example: sprite order 5 with the default offset of 1 gives 6.
			_renderer.sortingOrder = sprite.sortingOrder + sortingOrderOffset;
		}

		void LateUpdate()
		{
			_renderer.sortingLayerName = sprite.sortingLayerName;
			_renderer.sortingOrder = sprite.sortingOrder + sortingOrderOffset;
		}
	}
}
