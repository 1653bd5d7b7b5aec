/*
 * Tells the object named "miniGameRadio", through setOk, whether this trigger is overlapping a
 * "MiniGameLocation" collider.
 */
using UnityEngine;

public class pointerComponent : MonoBehaviour {

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "MiniGameLocation")
        {
            GameObject.Find("miniGameRadio").SendMessage("setOk", true);
        }
            
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.tag == "MiniGameLocation")
        {
            GameObject.Find("miniGameRadio").SendMessage("setOk", false);
        }
    }
}
