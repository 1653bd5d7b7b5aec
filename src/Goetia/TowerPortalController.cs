/*
 * Switches between two sets of portals when a possessed object whose name is in Objects enters or
 * leaves this trigger, then rescans the A* pathfinding graph. After a 0.1 second start delay it
 * applies the open state: blocking portals and borders inactive, passing portals' colliders
 * enabled. A match in OnTriggerStay2D applies the closed state and hides otherDetector; a match in
 * OnTriggerExit2D restores the open state and shows otherDetector. isInit makes triggers wait for
 * the delay, and isIn stops the closed state being reapplied on every stay frame.
 */
using UnityEngine;
using System.Collections;
using System;

namespace Goetia
{
	public class TowerPortalController : MonoBehaviour
	{

		public GameObject[] PortalWhoLetObjectPass;
		public GameObject[] PortalWhoDoesntLetObjectPass;
		public GameObject[] borderToDesactivate;
		public string[] Objects;
		public GameObject otherDetector;
		private bool isTrigger;
		private bool isInit;
		private bool isIn;
	
		// Use this for initialization
		void Start ()
		{
			StartCoroutine ("delayStart");
		}
	
		IEnumerator delayStart ()
		{
			yield return new WaitForSeconds (0.1f);
			if (!isTrigger) {
				foreach (GameObject p in PortalWhoDoesntLetObjectPass) {
					p.SetActive (false);
				}
				foreach (GameObject p in borderToDesactivate) {
					p.SetActive (false);
				}
				foreach (GameObject p in PortalWhoLetObjectPass) {
					p.GetComponent<Collider2D> ().enabled = true;
				}
				isInit = true;
				yield return null;
			}
		}

		void OnTriggerStay2D (Collider2D other)
		{
			// The possessor is looked up on the collider's parent, and the name compared is that
			// of the object it currently possesses.
			Transform objT = other.transform.parent;
			string name = string.Empty;
			if (objT != null && isInit && !isIn) {
				PossessorComponent possessor = objT.GetComponent<PossessorComponent> ();
				if (possessor != null && possessor.Possessed != null) {
					name = possessor.Possessed.name;
				}
				// Names must match exactly, case included.
				foreach (string n in Objects) {
					if (n.Equals (name)) {
						isTrigger = true;
						otherDetector.SetActive (false);
						desactivatePortal ();
						isIn = true;
						// Rescan after the collider changes so pathfinding sees the new blockers.
						AstarPath.active.Scan ();
						break;
					}
				}
			}
		}

		void OnTriggerExit2D (Collider2D other)
		{
			Transform objT = other.transform.parent;
			string name = string.Empty;
			// Exit does not check isIn, so every matching exit reapplies the open state.
			if (objT != null && isInit) {
				PossessorComponent possessor = objT.GetComponent<PossessorComponent> ();
				if (possessor != null && possessor.Possessed != null) {
					name = possessor.Possessed.name;
				}
				foreach (string n in Objects) {
					if (n.Equals (name)) {
						isTrigger = false;
						isIn = false;
						otherDetector.SetActive (true);
						activatePortal ();
						AstarPath.active.Scan ();
						break;
					}
				}
			}
		}
	
		private void desactivatePortal ()
		{
			foreach (GameObject p in PortalWhoDoesntLetObjectPass) {
				p.SetActive (true);
			}
			foreach (GameObject p in borderToDesactivate) {
				p.SetActive (true);
			}
			foreach (GameObject p in PortalWhoLetObjectPass) {
				p.GetComponent<Collider2D> ().enabled = false;
			}
		}
	
		private void activatePortal ()
		{
			foreach (GameObject p in PortalWhoDoesntLetObjectPass) {
				p.SetActive (false);
			}
			foreach (GameObject p in borderToDesactivate) {
				p.SetActive (false);
			}
			foreach (GameObject p in PortalWhoLetObjectPass) {
				p.GetComponent<Collider2D> ().enabled = true;
			}
		}
	}
}
