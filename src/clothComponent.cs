/*
 * At startup, removes the cloth's sphere colliders and restores them 0.1 seconds later through
 * Delay, moves sphereGhostie under the Player at local x and y zero keeping its z, and sets the
 * skinned mesh renderer's sorting layer and order.
 */
using UnityEngine;
using System.Collections;

public class clothComponent : MonoBehaviour {
    public string sortingLayerName;
    public int sortingOrder;
    public GameObject sphereGhostie;

    private Cloth cloth;
    private ClothSphereColliderPair[] colliders;

	// Use this for initialization
	void Start () {
        cloth = GetComponent<Cloth>();

        colliders = cloth.sphereColliders;
        // The original array stays in colliders so Delay can put it back.
        cloth.sphereColliders = new ClothSphereColliderPair[0];

        StartCoroutine(Delay());

        if(sphereGhostie != null){
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            sphereGhostie.transform.parent = player.transform;
            sphereGhostie.transform.localPosition = new Vector3(0, 0, sphereGhostie.transform.localPosition.z); 
        }

        gameObject.GetComponent<SkinnedMeshRenderer>().GetComponent<Renderer>().sortingLayerName = sortingLayerName;
        gameObject.GetComponent<SkinnedMeshRenderer>().GetComponent<Renderer>().sortingOrder = sortingOrder;
    }

    IEnumerator Delay(){
        yield return new WaitForSeconds(0.1f);

        cloth.sphereColliders = colliders;
    }
}
