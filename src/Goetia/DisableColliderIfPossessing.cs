using UnityEngine;

namespace Goetia
{
	public class DisableColliderIfPossessing : MonoBehaviour {

		private Collider2D collider2d;
		private PossessorComponent possessor;

		// Use this for initialization
		void Start () {
			collider2d = GetComponent<Collider2D>();
			possessor = GameObject.FindGameObjectWithTag("Player").GetComponent<PossessorComponent>();
		}

		// Update is called once per frame
		void Update () {
			// The collider is on only while the player possesses something. Needs an object tagged
			// Player with a PossessorComponent.
			collider2d.enabled = possessor.Possessed != null;
		}
	}
}
