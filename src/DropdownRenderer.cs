/*
 * Puts this object's Canvas on the "Camera" sorting layer when it starts.
 */
using UnityEngine;

public class DropdownRenderer : MonoBehaviour {

	void Start(){
        this.GetComponent<Canvas>().sortingLayerName = "Camera";
    }
}
