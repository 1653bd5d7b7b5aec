/*
 * Mirrors a level object inside a photo view. Photo coordinates are level coordinates times ratio
 * plus an offset (bx, by), and quit applies the inverse. Start moves objInPhoto to the saved
 * object's position if it has left initialObjectPos. quit converts objInPhoto's position back and
 * saves it, creating a record with fixed ids when none exists. It then shows one of two messages
 * depending on whether enigmaMessageAltern is solved.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Goetia
{
	public class MiniGameCaveBehaviour : MiniGameComponent
	{
        public GameObject objInPhoto;
        public Vector3 initialObjectPos;
        public string objectName;
        public string levelName;
        public string enigmaMessageAltern;

        public string idMessageEnigmaOk;
        public string idMessageEnigmaNOk;

        private float bx;
        private float by;
        private float ratio = 0.81625f;

        private GameDataManager gdm;

        private BaseObjectData obj;
        public override void Start()
		{
			base.Start();
            // The offset makes initialObjectPos map onto objInPhoto's scene position. Example:
            // objInPhoto at x 2 with initialObjectPos.x 1 gives bx = 2 - 0.81625 = 1.18375.
            bx = objInPhoto.transform.position.x - initialObjectPos.x* ratio;
			by = objInPhoto.transform.position.y - initialObjectPos.y* ratio;

            gdm = GameSingleton.Instance.GameDataManager;
            obj = gdm.getObject(objectName);
            // An object still at initialObjectPos leaves objInPhoto where the scene placed it,
            // which already matches because of how bx and by were derived.
            if (obj!=null && obj.position!= initialObjectPos)
            {
                Vector3 photoPosition;
                photoPosition = new Vector3();
                photoPosition.x = obj.position.x * ratio + bx;
                photoPosition.y = obj.position.y * ratio + by;
                photoPosition.z = -6;
                objInPhoto.transform.position = photoPosition;
            }
            
		}

		public override void Update()
		{
			base.Update();
		}

		public override void quit()
		{
			this.fadeOut = true;
            if (obj != null)
            {
                Vector3 levelPosition;
                levelPosition = new Vector3();
                // Inverse of the mapping in Start: level = (photo - b) / ratio, with z fixed at
                // -0.5.
                levelPosition.x = (objInPhoto.transform.position.x - bx) / ratio;
                levelPosition.y = (objInPhoto.transform.position.y - by) / ratio;
                obj.position.x = levelPosition.x;
                obj.position.y = levelPosition.y;
                obj.position.z = -0.5f;
                List<BaseObjectData> updatedObjects = new List<BaseObjectData>();
                updatedObjects.Add(obj);

                this.gdm.UpdateObjects(updatedObjects);
            }
            else
            {
                // With no saved record, a new one is built with fixed ids and levels, marked
                // kinematic and possessible, so the new position is still stored.
                BaseObjectData bod = new BaseObjectData();
                bod.objectId = "05_13_R-ruines_z3-pilier-amovible";
                bod.prefabName = "05_13_R-ruines_z3-pilier-amovible";
                bod.isKinematic = "1";
                bod.isPossessible = "1";
                bod.currentLevel = "05_13_R-ruines";
                bod.originLevel = "05_13_R-ruines";
                Vector3 levelPosition;
                levelPosition = new Vector3();
                levelPosition.x = (objInPhoto.transform.position.x - bx) / ratio;
                levelPosition.y = (objInPhoto.transform.position.y - by) / ratio;
                bod.position.x = levelPosition.x;
                bod.position.y = levelPosition.y;
                bod.position.z = -0.5f;
                bod.rotation = new Quaternion();
                
                List<BaseObjectData> updatedObjects = new List<BaseObjectData>();
                updatedObjects.Add(bod);
                this.gdm.UpdateObjects(updatedObjects);
            }

			// enigmaMessageAltern decides which message is shown. An empty id, or no
			// MessageBoxComponent on this object, shows nothing.
			string id = idMessageEnigmaNOk;
			if (this.gdm.Enigmas.Contains (enigmaMessageAltern)) {
				id = idMessageEnigmaOk;
			}
			if( id != string.Empty)
			{
				MessageBoxComponent mb = GetComponent<MessageBoxComponent>();
				if(mb != null)
				{
					mb.Display(string.Empty, id);
				}
			}
		}
	}
}
