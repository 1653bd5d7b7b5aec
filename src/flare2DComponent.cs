/*
 * At startup, sets this object's renderer sorting layer by name, then by ID, then its order; the
 * ID, set last, decides the layer.
 */
using UnityEngine;

public class flare2DComponent : MonoBehaviour
{
    public string sortingLayerName;
    public int sortingLayerID;
    public int order;

    void Start()
    {
        gameObject.GetComponent<LensFlare>().GetComponent<Renderer>().sortingLayerName = sortingLayerName;
        gameObject.GetComponent<LensFlare>().GetComponent<Renderer>().sortingLayerID = sortingLayerID;
        gameObject.GetComponent<LensFlare>().GetComponent<Renderer>().sortingOrder = order;
    }
}
