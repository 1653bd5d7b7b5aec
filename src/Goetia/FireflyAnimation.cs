/*
 * Makes an object drift like a firefly around its start point. It may begin at a random spot
 * within radius, moves at speed units per second, turns its heading by up to ±45° on about one
 * frame in ten, and reverses once it is radius or farther from the origin.
 */
using System; 
using UnityEngine;

namespace Goetia
{
	public class FireflyAnimation : MonoBehaviour
	{
		private Vector3 origin;
		public float radius = 1.2f;
		public float speed = 0.01f;
		public bool randomStart = true;

		private float angle = 90f;

		// Use this for initialization
		void Start()
		{
			origin = this.transform.position;

			if (randomStart) {
				float R = UnityEngine.Random.value * radius;
				float A = UnityEngine.Random.value * 2f * Mathf.PI;

				this.transform.position = origin + new Vector3(Mathf.Cos(A) * R, Mathf.Sin(A) * R, 0f);
			}
		}
	
		// Update is called once per frame
		void Update()
		{
			if (UnityEngine.Random.value < 0.1f) {
				angle = (angle + UnityEngine.Random.value * 90f - 45f) % 360f;
			}

			float ax = Mathf.Cos(angle / 180f * Mathf.PI);
			float ay = Mathf.Sin(angle / 180f * Mathf.PI);
		
			Vector3 pos = this.transform.position;
			pos.x += ax * Time.deltaTime * speed;
			pos.y += ay * Time.deltaTime * speed;
			this.transform.position = pos;

			if ((origin - pos).magnitude >= radius) {
				// Turning 180° points it back toward the origin. C# % keeps the sign, so angle
				// stays within -360 to 360, which cos and sin accept.
				angle = (angle - 180f) % 360f;
			}
		}
	}
}
