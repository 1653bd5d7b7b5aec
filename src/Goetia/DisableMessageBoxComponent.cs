using UnityEngine;

namespace Goetia {
	public class DisableMessageBoxComponent : MonoBehaviour {

		public string enigma;

		protected GameDataManager gdm;
		private MessageBoxComponent messageBox;

		// Use this for initialization
		void Start () {
			gdm = GameSingleton.Instance.GameDataManager;
			messageBox = GetComponent<MessageBoxComponent>();
		}
		
		// Update is called once per frame
		void Update () {
			// Only ever sets the flag; the message box is not re-enabled here, even if the enigma
			// is later deleted.
			if(gdm.Enigmas.Contains(enigma) && !messageBox.messageBoxDisabled) {
				messageBox.messageBoxDisabled = true;
			}
		}
	}
}
