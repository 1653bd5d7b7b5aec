/*
 * Each frame, once the saved enigma list contains enigma and idMessagePrecTriggOk is still set,
 * clears that id on the ActionComponent and disables this component.
 */
using UnityEngine;

namespace Goetia
{	
	public class RemoveActionIdIfEnigmaTrigger : DisableMessageBoxComponent
	{
		ActionComponent action;
		void Start(){
			this.gdm = GameSingleton.Instance.GameDataManager;
			this.action = GetComponent<ActionComponent>();
		}
		void Update(){
			if(this.gdm.Enigmas.Contains(this.enigma) && this.action.idMessagePrecTriggOk != string.Empty){
				this.action.idMessagePrecTriggOk = string.Empty;
				this.enabled = false;
			}
		}		
	}
}
