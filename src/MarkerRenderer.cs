/*
 * Stores a sorting layer name and order; this class applies neither itself.
 */
using UnityEngine;

public class MarkerRenderer : MonoBehaviour {
    
    public string layerName;
    public int layerOrder;
}
