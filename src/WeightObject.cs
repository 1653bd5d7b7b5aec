/*
 * Holds an integer weight that the balance scale reads from each object on its pan.
 */
using UnityEngine;

public class WeightObject : MonoBehaviour {
	public int weight;
}
