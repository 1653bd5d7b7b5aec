/*
 * Turns clicks on this object into a SendMessage call of functionName, sent through the component
 * named className on the GameObject named objName. Clicks are ignored while an ActionBar- or
 * MessageBox-tagged object exists, unless doNotDisableTheClick is set. By default the call happens
 * on mouse up after an accepted mouse down. With doNotWaitSecondClick, it happens in LateUpdate
 * after a mouse up instead, and waits on the message box text when this object has its own
 * message.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Goetia
{
	public class OnClickCallFunctionComponent : MonoBehaviour {
		public string functionName;
		public string className;
		public string objName;
		public bool buttonDown = false;
		public bool doNotWaitSecondClick = false;
		public bool playSoundOnClick = false;
		public bool doNotDisableTheClick = false;
		bool mouseUp = false;
		string lastMessageText;
		private AudioSource audioSource;

		void Start()
		{
			audioSource = GetComponent<AudioSource>();
		}

		void OnMouseDown() {
			var actionBar = GameObject.FindGameObjectWithTag ("ActionBar");
			var messBox = GameObject.FindGameObjectWithTag ("MessageBox");
			if ((actionBar == null && messBox == null) || doNotDisableTheClick) {
				buttonDown = true;
				mouseUp = false;
			}
		}

		void LateUpdate() {
			var actionBar = GameObject.FindGameObjectWithTag ("ActionBar");
			var messBox = GameObject.FindGameObjectWithTag ("MessageBox");
			if (((actionBar == null && messBox == null) || doNotDisableTheClick) && doNotWaitSecondClick && mouseUp) {
				var messBoxComp = this.GetComponent<MessageBoxComponent> ();
				// With a message id set, the call waits until the text last read from the shared
				// message box equals that message's localized text with backslashes removed, so it
				// fires only after that message has been shown.
				if (messBoxComp == null || messBoxComp.idMessage == string.Empty) {
					buttonDown = false;
					mouseUp = false;
					GameObject.Find (objName).GetComponent (className).SendMessage (functionName);
				} else if (lastMessageText == Localization.GetTextFromKey (messBoxComp.idMessage).Second.Replace ("\\", string.Empty)) {
					buttonDown = false;
					mouseUp = false;
					GameObject.Find (objName).GetComponent (className).SendMessage (functionName);
				}
			} else if (messBox != null && messBox.GetComponentInChildren<Text> () != null) {
				lastMessageText = messBox.GetComponentInChildren<Text> ().text;
			}
		}

		void OnMouseUp() {			
			var actionBar = GameObject.FindGameObjectWithTag ("ActionBar");
			var messBox = GameObject.FindGameObjectWithTag ("MessageBox");
			if ((actionBar == null && messBox == null) || doNotDisableTheClick) {
				if (!doNotWaitSecondClick && buttonDown) {
					buttonDown = false;
					GameObject.Find (objName).GetComponent (className).SendMessage (functionName);
				}
			}
			mouseUp = true;
			if (playSoundOnClick && audioSource != null) {
				audioSource.Play ();
			}
		}

	}
}
