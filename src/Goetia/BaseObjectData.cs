/*
 * Holds the saved state of one object instance: its id, prefab name, origin and current level, two
 * flags kept as strings, position and rotation.
 */
using UnityEngine;

namespace Goetia
{
    public class BaseObjectData
    {
        public string objectId; // this is the id of the instance
        public string prefabName;
        public string originLevel;
        public string currentLevel;
        public string isPossessible;
        public string isKinematic;
        public Vector3 position;
        public Quaternion rotation;

        /// <summary>
        /// Returns only objectId, so a printed or logged instance shows just its id.
        /// </summary>
        public override string ToString()
        {
            return objectId;
        }
    }
}
