/*
 * At start, restores this object's local position and rotation from the first saved record of
 * level miniGameCalque, if there is one. When destroyed, it converts its GoetiaComponent with
 * GoetiaComponentToData and stores the result through UpdateObjects.
 */
using UnityEngine;
using System.Collections.Generic;
namespace Goetia
{
public class LayerComponent : MonoBehaviour {

	void Start () {
        List<BaseObjectData> bdds = GameSingleton.Instance.GameDataManager.GetObjectFromLevel("miniGameCalque");
        if (bdds.Count > 0)
        {
            transform.localPosition = bdds[0].position;
            transform.localRotation = bdds[0].rotation;
        }
	}
    void OnDestroy()
    {
        List<BaseObjectData> updatedObjects = new List<BaseObjectData>();
        updatedObjects.Add(GameSingleton.Instance.GoetiaComponentToData(GetComponent<GoetiaComponent>()));

        GameSingleton.Instance.GameDataManager.UpdateObjects(updatedObjects);
    }
}
}
