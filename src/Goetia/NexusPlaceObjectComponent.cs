/*
 * Snaps the scene object named objectName to a fixed position and rotation, then locks it there.
 * Start removes its MouseComponent so it can no longer be clicked. On the first frame the object
 * sits anywhere else, Update releases any possession, places the object, makes it kinematic and
 * not possessible, and disables itself.
 */
using UnityEngine;

namespace Goetia {
    public class NexusPlaceObjectComponent : MonoBehaviour {

        public string objectName;
        public Vector3 position;
        public Vector3 rotation;

        GameObject objectToPlace;

        // Use this for initialization
        void Start () {
            objectToPlace = GameObject.Find(objectName);
            if (objectToPlace != null) {
                Destroy(objectToPlace.GetComponent<MouseComponent>());
            }
        }

        // Update is called once per frame
        void Update () {
            if(null != objectToPlace && objectToPlace.transform.position != position) {
                if (objectToPlace.GetComponent<PosessibleComponent>().Possessor != null) {
                    objectToPlace.GetComponent<PosessibleComponent>().directUnpossess();
                    GameObject player = GameObject.FindWithTag("Player");
                    // After the object is released, the player is restored to unit scale.
                    player.transform.localScale = new Vector3(1, 1, 1);
                }

                objectToPlace.transform.position = position;
                Quaternion newQuaternion;
                newQuaternion = new Quaternion();
                newQuaternion.eulerAngles = rotation;
                objectToPlace.transform.rotation = newQuaternion;
                objectToPlace.GetComponent<Rigidbody2D>().isKinematic = true;
                objectToPlace.GetComponent<GoetiaComponent>().isPossessible = false;
                objectToPlace.GetComponent<GoetiaComponent>().isKinematic = true;
                this.enabled = false;
            }
		}
    }

}
