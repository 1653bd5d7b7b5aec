/*
 * Holds an object's save settings. On Start it destroys the object when its saved data places it
 * in another level, so it does not also show in this scene; disableSecurityTwin turns this check
 * off.
 */
using System;
using UnityEngine;

namespace Goetia
{
	public class GoetiaComponent : MonoBehaviour
	{
		public string objectId;
		public string prefabName = String.Empty;
		public bool isPossessible;
		public bool isKinematic;
		public bool saveObject = true;
		public bool saveTransform = true;
		public bool savePhysics = true;
		public bool savePositionOnFirstSave;
		public string originLevel = String.Empty;
		public string currentLevel = String.Empty;
		public GoetiaComponent prefab;
		public bool disableSecurityTwin;

		void Start()
		{
			BaseObjectData data = GameSingleton.Instance.GameDataManager.getObject(objectId);

			if (data != null && !disableSecurityTwin) {
				if (data.currentLevel != GameSingleton.Instance.CurrentLevelName) {
					Destroy(this.gameObject);
				}
			}
		}
	}
}
