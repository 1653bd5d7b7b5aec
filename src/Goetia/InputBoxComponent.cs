/*
 * Shows a text input box on the UI canvas for an ActionAskForInputComponent and passes each edit
 * of the typed text to that action. Display(action) builds the box from the InputBox prefab under
 * Canvas_UI and places it near the mouse. It also hides the HUD and disables the player's
 * GhostieComponent. Update fades the label in, and it closes the box when close is set or the
 * mouse is clicked, then restores the HUD and the player. While the box is open, Return shows or
 * hides a wrong-input message through the MessageBoxComponent on the same object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace Goetia
{
	public class InputBoxComponent : MonoBehaviour
	{
		protected bool boxOn = false;
	
		public bool BoxOn { get { return boxOn; } }
		/// <summary>
		/// When true, Return neither shows nor hides the wrong-input message.
		/// </summary>
		public bool blockMessage = false;
		/// <summary>
		/// Set from outside to close the box on the next Update without a click; Display clears it.
		/// </summary>
		public bool close = false;

		protected int xMess = 200; //Largeur de la MessageBox.
		protected int yMess = 50;  //Hauteur de la MessageBox
		protected float mNextAction = 0;
		protected float mTimeOut = 0;
		protected float timer;
		/// <summary>
		/// Localization id given to the MessageBoxComponent when Return brings up the wrong-input
		/// message.
		/// </summary>
		protected string idWrongInput = "03_12_ecurie_mini-game-enter";
		protected Vector3 positionMessageBox = new Vector3(-5.83f, 0.23f, 0f);
		protected GameObject newCamBox;
		protected MessageBoxComponent messagebox;
		protected string keyboardText = string.Empty;
		protected string keyboardTextLast = string.Empty;
		protected InputField input;

		protected bool MessageIsDisplay = false;
		private bool virtualKeyBoardDisplayed = false;

		void Start()
		{
			messagebox = this.GetComponent<MessageBoxComponent>();
		}

		void Update ()
		{
			if (newCamBox != null)
			{
				Text pDialogMessage = newCamBox.transform.FindChild("Label").GetComponent<Text>();
				// A click counts only once mNextAction passes 1, which is one second after Display
				// reset it, so the click that opened the box cannot close it at once.
				if (close || (Input.GetMouseButton(0) && mNextAction > 1 && newCamBox !=null && boxOn))
				{
					GameObject player = GameObject.FindGameObjectWithTag("Player");
					GhostieComponent gc = player.GetComponent<GhostieComponent>();
					gc.disabled = false;

					Destroy(newCamBox.gameObject);
					GameSingleton.Instance.disableHUD = false;
					boxOn = false;

					// Only a wrong-input message that is shown has a box to remove.
					if (MessageIsDisplay) HideMessage ();
				}
				// The label is enabled after about 12.5 ms, and its alpha then rises by 2 per
				// second, so a fade from 0 to 1 takes half a second.
				if (timer > 0.0125f && boxOn)
				{
					pDialogMessage.enabled = true;
				}
				timer += Time.deltaTime;
				mNextAction += Time.deltaTime;
				Color FX = pDialogMessage.color;
				FX.a += Time.deltaTime*2;
				pDialogMessage.color = FX;
			}
			if(BoxOn)
			{
				// Each release of Return toggles the wrong-input message: it is shown if absent
				// and hidden if present.
				if (Input.GetKeyUp(KeyCode.Return) && !MessageIsDisplay && !blockMessage)
				{
					DisplayWrongInputMessage();
				}
				else if (Input.GetKeyUp(KeyCode.Return) && MessageIsDisplay && !blockMessage)
				{
					HideMessage();	
				}
			}
		}

		IEnumerator DelayDisplayMessage ()
		{
			yield return new WaitForSeconds (0.05f);
			this.DisplayWrongInputMessage ();
		}

		void DisplayWrongInputMessage()
		{
			MessageIsDisplay = true;
			messagebox.Display (string.Empty, idWrongInput, positionMessageBox, "Player", 0, true);
		}

		void HideMessage()
		{
			MessageIsDisplay = false;
			virtualKeyBoardDisplayed = false;
			messagebox.destroyMessageBox ();
		}

		private ActionAskForInputComponent action;
		
		public void Display(ActionAskForInputComponent action)
		{
			this.action = action;
			close = false;

			GameObject canvas = GameObject.Find ("Canvas_UI");
			GameObject inputBoxPrefab = (GameObject)Resources.Load("Prefabs/InputBox", typeof (GameObject));
			
			GameSingleton.Instance.disableHUD = true;
			
			newCamBox = Instantiate(inputBoxPrefab);
			newCamBox.transform.SetParent(canvas.transform);
			Vector3 pos = newCamBox.transform.localPosition;
			pos.z = 0.0f;
			newCamBox.transform.localPosition = pos;
			newCamBox.transform.localScale = Vector3.one;
			
			newCamBox.name = "InputBox";
			float x = 0;
			float y = 0;
			int effecY = 0;
			int effecX = 0;

			input = newCamBox.GetComponentInChildren<InputField>();
			input.ActivateInputField();
			input.Select();
			// The lambda reads the input field when it runs and sends the whole current text to
			// the given action on every edit.
			input.onValueChange.AddListener((string a) => {
				action.checkInput(input.text);
			});
			
			effecX = xMess;
			effecY = yMess;	

			Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// The offset uses the integer half of pixelWidth. With pixelWidth 800 and mouse x 1, x
			// = 1 + (200 - 400) = -199, clamped to 0, so effect.x is the mouse x itself.
			x = mousePosition.x + (effecX - (Camera.main.pixelWidth) / 2);
			y = mousePosition.y + (effecY  - (Camera.main.pixelWidth) / 2);
			
			if (x < 0)
			{
				x = 0;
			}
			if (y < 0)
			{
				y = 0;
			}
			
			Vector2 touchPosition = new Vector2(mousePosition.x, mousePosition.y);
			Vector2 effect = touchPosition - new Vector2(x, y);
			Vector3 position = new Vector3(effect.x, effect.y, 0.0f);
			newCamBox.transform.position = position;
			
			newCamBox.transform.SetAsFirstSibling();
			
			Text pDialogMessage = newCamBox.transform.FindChild("Label").GetComponent<Text>();
			
			Image sb = newCamBox.GetComponent<Image>();
				
			sb.GetComponent<RectTransform>().sizeDelta = new Vector2(effecX, effecY);
			
			boxOn = true;
			
			mTimeOut = Time.time + 8.0f;
			
			pDialogMessage.enabled = false;
			
			timer = 0f;
			
			mNextAction = 0;
			
			boxOn = true;
			
			GameObject player = GameObject.FindGameObjectWithTag("Player");
			// The player stays disabled until Update closes the box.
			GhostieComponent gc = player.GetComponent<GhostieComponent>();
			gc.disabled = true;
		}
	}
}
