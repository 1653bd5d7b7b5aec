/*
 * Swaps each listed sprite's current sorting layer and order with the stored pair, so calling
 * SwapSortingLayer twice restores the original state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Goetia
{
	public class ChangeSpriteSortingLayer : MonoBehaviour
	{
		[Serializable]
		public struct Data
		{
			public SpriteRenderer sprite;
			public string sortingLayer;
			public int sortingOrder;
		}

		public List<Data> sprites;

		public void SwapSortingLayer()
		{
			for (int i = 0; i < sprites.Count; i++) {
				Data d = sprites [i];
				string layer = d.sprite.sortingLayerName;
				int order = d.sprite.sortingOrder;

				d.sprite.sortingLayerName = d.sortingLayer;
				d.sprite.sortingOrder = d.sortingOrder;

				d.sortingLayer = layer;
				d.sortingOrder = order;

				// Data is a struct, so the edited copy must be written back into the list.
				sprites [i] = d;
			}
		}
		
	}
}
