/*
 * Drives a scale needle and triggers an enigma when the weights of possessible objects on the pan
 * add up to weightToPut. Trigger callbacks keep listObject as the objects on the scale; each
 * Update sums their WeightObject weights, raw and scaled by step, then moves currentWeight one
 * unit per frame toward the scaled total and sets the needle to initialNiddleRotation minus
 * currentWeight degrees.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Goetia
{
	public class scriptDetectObjectBalance : MonoBehaviour
	{

		public string enigma;
		public float weightToPut;
		public Transform aiguille;

		private List<GameObject> listObject;
		public float currentWeight;
		private float weightEmpty;
		private float step;
		private float initialNiddleRotation = 10f;

		//Valeur absolu fixe 
		private float maxWeight = 360f;

		// Use this for initialization
		void Start ()
		{
			// currentWeight starts from weightEmpty, rounded down.
			currentWeight = weightEmpty;		
			currentWeight = Mathf.Floor (currentWeight);
			step = 0.19444445f;
			listObject = new List<GameObject> ();
		}
	
		// Update is called once per frame
		void Update ()
		{	
			float object_weight = 0f, object_real_weight = 0f;
			foreach (GameObject w in listObject) {
				// Each weight is scaled and floored separately; example: weight 20 times
				// 0.19444445 is 3.89, counted as 3.
				object_weight += Mathf.Floor (w.GetComponent<WeightObject> ().weight * step);
				object_real_weight += w.GetComponent<WeightObject> ().weight;
			}

			float totalWeight = weightEmpty + object_weight;

			// One unit per frame gives a gradual swing; example: a total of 3 from 0 takes three
			// frames, needle at 9, 8, then 7 degrees.
			if (currentWeight < totalWeight) {
				currentWeight += 1;
				Quaternion rot;
				rot = new Quaternion ();
				rot.eulerAngles = new Vector3 (0, 0, initialNiddleRotation - currentWeight);
				aiguille.rotation = rot;
			} else if (currentWeight > totalWeight) {
				// The needle moves back only while currentWeight is below maxWeight, 360.
				if (currentWeight < maxWeight) {
					currentWeight -= 1;
					Quaternion rot;
					rot = new Quaternion ();
					rot.eulerAngles = new Vector3 (0, 0, initialNiddleRotation - currentWeight);
					aiguille.rotation = rot;
				}
			}
			// Exact comparison of the raw integer sum; activTrigg is called on every frame the sum
			// matches.
			if (object_real_weight == weightToPut) {
				GameObject.Find (enigma).GetComponent<EnigmaComponent> ().activTrigg ();
			}
		
		}

		void OnTriggerStay2D (Collider2D other)
		{
			Transform glow = other.transform.FindChild ("Glow");
			// Objects join only when tagged Posessible with a Glow child on layer 23; the Contains
			// check prevents duplicates.
			if (other.gameObject.tag == "Posessible" && glow != null && glow.gameObject.layer == 23) {
				if (!listObject.Contains (other.gameObject)) {
					listObject.Add (other.gameObject);
				}
			}
		}

		void OnTriggerExit2D (Collider2D other)
		{
			// Exit removes the collider's parent when that parent is tagged Posessible, otherwise
			// the collider's own object if tagged.
			if (other.transform.parent != null && other.transform.parent.gameObject.tag == "Posessible") {
				
				if (listObject.Contains (other.transform.parent.gameObject)) {
					listObject.Remove (other.transform.parent.gameObject);
				}
			} else if (other.gameObject.tag == "Posessible") {
				if (listObject.Contains (other.gameObject)) {
					listObject.Remove (other.gameObject);
				}
			}
		}
	}
}
