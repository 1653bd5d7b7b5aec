/*
 * At startup, copies sortingLayerName and sortingOrder onto the Renderer of this object's
 * MeshRenderer.
 */
using UnityEngine;

public class MeshRendererLayerController : MonoBehaviour {

    public string sortingLayerName;
    public int sortingOrder;

    void Start() {
        gameObject.GetComponent<MeshRenderer>().GetComponent<Renderer>().sortingLayerName = sortingLayerName;
        gameObject.GetComponent<MeshRenderer>().GetComponent<Renderer>().sortingOrder = sortingOrder;
    }
}
