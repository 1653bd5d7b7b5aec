/*
 * On start, makes this object's renderer both receive and cast shadows.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class BackgroundShadowComponent : MonoBehaviour {

    void Start() {
        gameObject.GetComponent<Renderer>().receiveShadows = true;
        gameObject.GetComponent<Renderer>().shadowCastingMode = ShadowCastingMode.On;
    }
}
