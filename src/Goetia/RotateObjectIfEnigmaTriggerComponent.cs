/*
 * On Awake, if the saved enigma list already contains EnigmaName, sets this object's rotation from
 * the Euler angles in rotation; otherwise leaves it.
 */
using UnityEngine;

namespace Goetia
{	
	public class RotateObjectIfEnigmaTriggerComponent : MonoBehaviour
	{	
		public string EnigmaName;
		public Vector3 rotation;
		GameDataManager gdm;

		void Awake(){
			this.gdm = GameObject.Find("LevelHelper").GetComponent<GameSingleton>().GameDataManager;
			if(this.gdm.Enigmas.Contains(this.EnigmaName)){
				Quaternion newRot = new Quaternion();
				newRot.eulerAngles = this.rotation;
				this.transform.rotation = newRot;
			}
		}
	}
}
