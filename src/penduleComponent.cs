/*
 * Makes this object follow the mouse and swing its first child back and forth while it is within
 * 0.5 units of any goodPlaces object; elsewhere the child is reset to no rotation.
 */
using UnityEngine;

public class penduleComponent : MonoBehaviour {

    public GameObject[] goodPlaces;
    public float timer;

    Transform child;
    public int direction = 1;

    // Use this for initialization
    void Start () {
        child = transform.GetChild(0);
    }

	// Update position
	void Update () {
        Vector3 clickLocation = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        transform.position = new Vector3(clickLocation.x, clickLocation.y, transform.position.z);

        bool onGoodPlace = false;

        foreach(GameObject go in goodPlaces)
        {
            if(Vector3.Distance(go.transform.position, transform.position) < 0.5f)
            {
                onGoodPlace = true;
                // Turns 0.25 degrees per frame for each nearby target, reversing direction each
                // time timer passes 0.2 s.
                child.transform.Rotate(Vector3.forward * 0.25f * direction);
                if (timer > 0.2f)
                {
                    direction *= -1;
                    timer = 0;
                }

                timer += Time.deltaTime;
                
            }
        }

        if(!onGoodPlace)
        {
            child.transform.rotation = Quaternion.identity;
        }
    }
}
