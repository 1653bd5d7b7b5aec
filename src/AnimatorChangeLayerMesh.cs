/*
 * Lets callers move the assigned mesh's renderer to a named sorting layer or set its order within
 * that layer.
 */
using UnityEngine;

public class AnimatorChangeLayerMesh : MonoBehaviour {
    public MeshRenderer mesh;
    
    public void changeLayerMesh(string layer){
        mesh.GetComponent<Renderer>().sortingLayerName = layer;
        
    }
    public void changeLayerOrderMesh(int order){
        mesh.GetComponent<Renderer>().sortingOrder = order;
    }
}
