/*
 * Keeps one persistent pool of marker sprites and, while Control is held, places a marker over
 * each interactive MouseComponent in the scene. Awake keeps only the object named
 * hightlightObject, Start pre-creates nbToCreate markers and marks the object DontDestroyOnLoad,
 * and the pool grows when a scene needs more. index counts markers in use: displayMarker advances
 * it, and hideMarker disables markers from index-1 down to 0, parks them and resets it, which also
 * happens after each level load.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Goetia
{
	public class HightlightObjectController : MonoBehaviour
	{

		public int nbToCreate;
		public GameObject markerPrefab;
		private List<GameObject> markers;//On instancie le nombre nécessaire au lancement

		private int index;
		private bool isDisplayed;

		void Awake ()
		{
			GameObject go = GameObject.Find ("hightlightObject");
			// When the object found by that name is not this one, this copy destroys itself, so
			// the persistent instance keeps its pool.
			if (go.GetHashCode () != gameObject.GetHashCode ()) {
				Destroy (gameObject);
			}
		}

		void Start ()
		{
			DontDestroyOnLoad (gameObject);
			markers = new List<GameObject> ();
			for (int i = 0; i < nbToCreate; i++) {
				GameObject newMarker = Instantiate (markerPrefab);
				newMarker.transform.SetParent (this.transform);
				markers.Add (newMarker);
			}
		}
	
		// Update is called once per frame
		void Update ()
		{
			// Markers appear on the frame a Control key goes down and hide only once neither
			// Control key is held; pressing the second key while the first is held does not
			// re-place them.
			if (Input.GetKeyDown (KeyCode.LeftControl) || Input.GetKeyDown(KeyCode.RightControl)) {
				if (!isDisplayed) {
					displayMarker ();
					isDisplayed = true;
				}
			} else {
				if (!Input.GetKey (KeyCode.LeftControl) && !Input.GetKey (KeyCode.RightControl) && isDisplayed) {
					isDisplayed = false;
					hideMarker ();
				}
			}
		}

		void OnLevelWasLoaded ()
		{
			isDisplayed = false;
			hideMarker ();
			index = 0;
		}

		public void displayMarker ()
		{
			MouseComponent[] mcs = GameObject.FindObjectsOfType<MouseComponent> ();
			foreach (MouseComponent m in mcs) {
				BoxCollider2D bc = m.GetComponent<BoxCollider2D> ();
				CircleCollider2D cc = m.GetComponent<CircleCollider2D> ();
				PolygonCollider2D pc = m.GetComponent<PolygonCollider2D> ();

				PortalComponent portal = m.GetComponent<PortalComponent> ();

				//ne pas creer de marker sur les portails trop complique à gerer pour pas grand chose
				if (portal == null && !m.disableMarker && m.gameObject.activeInHierarchy) {
					// Only objects with at least one enabled box, circle or polygon 2D collider
					// get a marker.
					if ((bc != null && bc.enabled == true) || (cc != null && cc.enabled == true) || (pc != null && pc.enabled == true)) {
						if (m.enabled == true) {
							MessageBoxComponent mess = m.GetComponent<MessageBoxComponent> ();
							bool isMess = (mess != null) && !mess.messageBoxDisabled;
							ActionComponent action = m.GetComponent<ActionComponent> ();
							bool isAction = (action != null) && !action.actionDisabled;
							PosessibleComponent posses = m.GetComponent<PosessibleComponent> ();
							bool isPosses = (posses != null) && !posses.possesDisabled;

							// Objects with activeMenu need an enabled message box, action or
							// possession component; objects without activeMenu always qualify.
							if (m.activeMenu && (isMess || isAction || isPosses) || !m.activeMenu) {								
								SpriteRenderer renderer;
								// Reuses the pooled marker at index when one exists, otherwise
								// instantiates another, so the pool never shrinks.
								if (index < markers.Count) {
									renderer = markers [index].GetComponent<SpriteRenderer> ();
									renderer.enabled = true;
								
								} else {

									GameObject newMarker = Instantiate (markerPrefab);
									newMarker.transform.SetParent (this.transform);
									markers.Add (newMarker);
									renderer = markers [index].GetComponent<SpriteRenderer> ();
									renderer.enabled = true;
								}

								MarkerRenderer mr = m.GetComponent<MarkerRenderer> ();
								if (mr != null) {
									renderer.sortingLayerName = mr.layerName;
									renderer.sortingOrder = mr.layerOrder;
								} else {
									// Fallback sorting when the target has no MarkerRenderer.
									renderer.sortingLayerName = "Foreground";
									renderer.sortingOrder = 9;
								}

								// A box offset takes precedence over a circle offset, and both
								// place the marker at z -8; a polygon-only target puts the marker
								// at the object's own position.
								if (bc != null && bc.enabled) {
									markers [index].transform.position = new Vector3 (m.gameObject.transform.position.x + bc.offset.x, m.gameObject.transform.position.y + bc.offset.y, -8);
								} else if (cc != null && cc.enabled) {
									markers [index].transform.position = new Vector3 (m.gameObject.transform.position.x + cc.offset.x, m.gameObject.transform.position.y + cc.offset.y, -8);
								} else {
									markers [index].transform.position = m.gameObject.transform.position;
								} 

								// The marker prefab must carry LinkTwoObjects; its link is set
								// before init is called.
								markers [index].GetComponent<LinkTwoObjects> ().link = m.gameObject;
								markers [index].GetComponent<LinkTwoObjects> ().init ();


								index++;
							}
						}
					}
				}
			}
		}

		public void hideMarker ()
		{
			// Example: with 3 markers shown index is 3, becomes 2, and markers 2, 1 and 0 are
			// hidden at (900, 900, 0); with none shown index becomes -1 and the loop does not run.
			index--;
			for (int i = index; i >= 0; i--) {
				markers [i].GetComponent<SpriteRenderer> ().enabled = false;
				markers [i].transform.position = new Vector3 (900, 900, 0);
			}
			index = 0;
		}
	}
}
