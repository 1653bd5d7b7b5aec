/*
 * Each LateUpdate looks up the named EnigmaComponent. On the first frame it snaps the tube to
 * defaultPosition if the enigma is triggered, or to defaultPositionOut otherwise; later it sets
 * the animator's come or go flag while the local position differs from that target.
 */
using UnityEngine;

namespace Goetia
{
	public class TubeComponent : MonoBehaviour
	{
		public string enigmaName;
		public Vector3 defaultPositionOut;
		public Vector3 defaultPosition;
		public Animator animator;
		public bool init;

		void Start ()
		{

		}

		void LateUpdate ()
		{
			// Looked up by name every frame, so the named object must exist and carry an
			// EnigmaComponent.
			EnigmaComponent enigmaComponent = GameObject.Find (enigmaName).GetComponent<EnigmaComponent> ();
			if (!init) {
				if (enigmaComponent.trigger) {
					transform.localPosition = defaultPosition;
				} else {
					transform.localPosition = defaultPositionOut;				
				}
				init = true;
			} else if (enigmaComponent.trigger) {
				if (transform.localPosition != defaultPosition) {
					animator.SetBool ("go", false);
					animator.SetBool ("come", true);
				}
			} else {
				if (transform.localPosition != defaultPositionOut) {
					animator.SetBool ("come", false);
					animator.SetBool ("go", true);
				}
			}
		}
	}
}
