/*
 * Removes a blocking wall once its enigma is solved. While no MiniGame-tagged object exists, it
 * checks the live EnigmaComponent found by enigmaName, or the saved enigma list in GameDataManager
 * when that object is absent. On success it moves the wall to layer 0, rescans the A* graph,
 * optionally enables the linked portal and lets objects pass, destroys the wall unless the portal
 * shares its name, and disables itself so this runs once.
 */
using UnityEngine;

namespace Goetia
{
	public class WallComponent : MonoBehaviour
	{
		public string enigmaName;
		public GameObject portal;
		public bool enabledObjectsToPass;
		public bool dontEnabledPortal;

		protected GameObject helper;
		protected GameObject enigma;
		protected GameDataManager manager;
		protected Collider2D collider2d;

		// Use this for initialization
		public virtual void Start ()
		{
			helper = GameObject.Find ("LevelHelper");
			if (helper != null) {
				GameSingleton helperComponent = helper.GetComponent<GameSingleton> ();
				manager = null;
				// manager stays null when LevelHelper has no GameSingleton.
				if (helperComponent != null) {
					manager = helperComponent.GameDataManager;
				}
				enigma = GameObject.Find (enigmaName);
				collider2d = GetComponent<Collider2D> ();
			}
		}
	
		// Update is called once per frame
		void Update ()
		{
			GameObject mini = GameObject.FindGameObjectWithTag ("MiniGame");
			if (enigma != null && mini == null) {
				if (enigma.GetComponent<EnigmaComponent> ().trigger) {
					// Layer 0 is Unity's Default layer; it is set before the graph is rescanned.
					gameObject.layer = 0;
					AstarPath.active.Scan ();
					if (portal != null) {
						if (!dontEnabledPortal) {
							portal.GetComponent<Collider2D> ().enabled = true;
							portal.GetComponent<PortalComponent> ().isActive = true;
						}
						if (enabledObjectsToPass) {
							portal.GetComponent<PortalComponent> ().canIPassWithObject = true;
						}
						// When the portal has the same name as this wall, the wall object and its
						// collider are kept.
						if (portal.name != name) {
							if (collider2d != null) {
								collider2d.enabled = false;
							}
							Destroy (gameObject);
						}

					} else {
						if (collider2d != null) {
							collider2d.enabled = false;
						}
						Destroy (gameObject);
					}
					// Disabling stops Update, so the scan and portal changes happen once.
					enabled = false;
				}
			} else if (mini == null && manager.Enigmas.Contains (enigmaName)) {
				gameObject.layer = 0;
				AstarPath.active.Scan ();
				if (portal != null) {
					if (!dontEnabledPortal) {
						portal.GetComponent<Collider2D> ().enabled = true;
						portal.GetComponent<PortalComponent> ().isActive = true;
					}
					if (enabledObjectsToPass) {
						portal.GetComponent<PortalComponent> ().canIPassWithObject = true;
					}
					if (portal.name != name) {
						if (collider2d != null) {
							collider2d.enabled = false;
						}
						Destroy (gameObject);
					}

				} else {
					if (collider2d != null) {
						collider2d.enabled = false;
					}
					Destroy (gameObject);
				}
				enabled = false;
			}
		}


	}
}
