/*
 * On Start, puts the Renderer on this particle system's object into the configured sorting layer
 * and order.
 */
using UnityEngine;

namespace Goetia
{
	public class ParticleSystemComponent : MonoBehaviour
	{
		public string sortingLayerName;
		public int order;

		private void Start()
		{
			GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = sortingLayerName;
			GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder = order;
		}
	}
}
