/*
 * Shows an object's localized message in a box on the UI canvas and handles what follows when the
 * box closes. Display() picks the text: a before-possession text while possession is locked, the
 * object's action instead of a message, an after-enigma text once its enigma is solved, or
 * idMessage overridden by alternatives for solved enigmas and for the possessed object. The
 * shorter Display overloads fill in defaults down to the six-argument one. That overload builds,
 * sizes, places and voices the box and locks player control. Update fades the text in and closes
 * the box on a later click through destroyMessageBox, which unlocks control and may re-enable
 * action and possession.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Goetia
{
	public class MessageBoxComponent : MonoBehaviour 
	{
		public string message;
		public string idMessage ;
		public string[] enigmas;
		public string[] objectsToPosses;
		public string[] idMessAlternatif;
		public string[] idMessAlternatifObjects;
		public bool isLookingToObjEnableAction = false;
		public bool isLookingToObjEnablePossession = false;
		public bool messageBoxDisabled = false;
		public GameObject enigmaGameObj;
		public string enigmaName;
		public bool isLookingTriggEnigma = false;
		public Vector3 positionPlaceText = new Vector3(0.0f,0.0f,0.0f);
		public bool fixTextPlace = false;
		public bool TextPlaceAtParentPosition = false;
		public string idMessageAfterEnigma = string.Empty;
		public bool messageBoxLaunchAction = false;
		protected bool boxOn = false;
		public bool BoxOn { get { return boxOn; } }
		protected int xMess = 200; //Largeur de la MessageBox.
		protected int yMess = 80;  //Hauteur de la MessageBox

		public EnigmaComponent journalEnigma;
		public string dontTriggerEnigmaIfOtherIsTriggered = null;
		public string enigmaBlockPossession;
		public string textBeforePossesEnabled;
		
		protected float mNextAction = 0;
		protected float mTimeOut = 0;
		protected float timer;
		protected GameObject newCamBox;
		protected CharacterSoundComponent lastSpeaker = null;
		
		protected bool cutscn = false;
		protected Text pDialogMessage;

		/// <summary>
		/// Set by callers before a close. When true, the close skips unlocking action and
		/// possession, and it is reset afterwards so it affects one close only.
		/// </summary>
		protected bool isTooFar = false;

		public bool IsTooFar
		{
			set
			{
				isTooFar = value;
			}
		}

		public void destroyMessageBox()
		{
			Destroy(newCamBox.gameObject);
			// Display locked control under this object's hash key only outside cutscenes, so the
			// unlock uses the same key and the same condition.
			if (!cutscn)
			{
				Utils.enableDisablePlayerControl(false, this.gameObject.GetHashCode().ToString());
			}
			boxOn = false;
			
			if (isLookingToObjEnableAction && !isTooFar)
			{
				gameObject.GetComponent<ActionComponent>().actionDisabled = false;
			}
			
			if (!isTooFar && isLookingToObjEnablePossession)
			{
				// Possession is granted when no enigma blocks it or when that enigma is already
				// among the solved ones.
				if (enigmaBlockPossession == string.Empty || GameSingleton.Instance.GameDataManager.Enigmas.Contains(enigmaBlockPossession))
				{
					GetComponent<GoetiaComponent>().isPossessible = true;
				}
			}
			isTooFar = false;
		}

		void Update ()
		{
			if (newCamBox != null)
			{
				// The box closes on a new click once a second has passed since Display and no
				// other UI is reported as on.
				if (Input.GetMouseButtonDown(0) && mNextAction > 1 && newCamBox !=null && boxOn && !GameSingleton.Instance.UiIsOn())
				{
					destroyMessageBox();
				}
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
		}

		void OnDestroy()
		{
			if (newCamBox != null)
			{
				Destroy(newCamBox.gameObject);
			}
		}

		public virtual void Display()
		{  
			// Possession counts as still locked either when no blocking enigma is set and the
			// GoetiaComponent is not yet possessible, or when a blocking enigma is set and not yet
			// solved.
			if (this.textBeforePossesEnabled != null && this.textBeforePossesEnabled.Length > 0
				&& ((enigmaBlockPossession == string.Empty && !GetComponent<GoetiaComponent>().isPossessible) || (enigmaBlockPossession != string.Empty && !GameSingleton.Instance.GameDataManager.Enigmas.Contains(enigmaBlockPossession))))
			{
				this.Display(message, textBeforePossesEnabled);
			}
			else if(messageBoxLaunchAction)
			{
				// In this mode the object's action replaces the message entirely.
				this.gameObject.GetComponent<ActionComponent>().doIt();
			}
			else
			{ 
				EnigmaComponent thisEnigma = null;
				bool messageEntern = false;
				// The enigma comes from the linked game object, else from a name checked against
				// solved enigmas, else from a component on this object.
				if(enigmaGameObj != null)
				{
					thisEnigma = enigmaGameObj.GetComponent<EnigmaComponent>();
				}
				else if (enigmaName != string.Empty)
				{
					GameObject lvlHelper = GameObject.Find("LevelHelper");
					if(lvlHelper != null)
					{
						GameSingleton gameSingleton = lvlHelper.GetComponent<GameSingleton>();
						GameDataManager gamedataS = null;
						if (gameSingleton != null)
						{
							gamedataS = gameSingleton.GameDataManager;
							// A solved named enigma shows the after-enigma text, and messageEntern
							// then keeps the default branch below from showing a second box.
							if (gamedataS.Enigmas.Contains(enigmaName) && idMessageAfterEnigma != string.Empty)
							{
								messageEntern = true;
								if (!fixTextPlace && !TextPlaceAtParentPosition)
								{
									Display(message, idMessageAfterEnigma);
								}
								else if(TextPlaceAtParentPosition)
								{
									Display(message, idMessageAfterEnigma, this.transform.position);
								}
								else
								{
									Display(message, idMessageAfterEnigma, positionPlaceText);
								}
							}
						}
					}
				}
				else
				{
					thisEnigma = this.gameObject.GetComponent<EnigmaComponent>();
				}
				// Only the linked-object or component path reaches this, and only when that enigma
				// has fired.
				if(enigmaName == string.Empty && thisEnigma != null && thisEnigma.trigger && idMessageAfterEnigma != string.Empty)
				{
					if (!fixTextPlace && !TextPlaceAtParentPosition)
					{
						Display(message, idMessageAfterEnigma);
					}
					else if(TextPlaceAtParentPosition)
					{
						Display(message, idMessageAfterEnigma, this.transform.position);
					}
					else
					{
						Display(message, idMessageAfterEnigma, positionPlaceText);
					}
				}
				else if (enigmaName == string.Empty || !messageEntern)
				{
					// Reached with no enigma name, or with a named enigma that is unsolved or has
					// no after-enigma text.
					string messageToDisplay = idMessage;
					
					GameObject lvlHelper = GameObject.Find("LevelHelper");
					if(lvlHelper != null)
					{
						GameSingleton gameSingleton = lvlHelper.GetComponent<GameSingleton>();
						GameDataManager gamedataS = null;
						if (gameSingleton != null)
						{
							gamedataS = gameSingleton.GameDataManager;
							// Every solved enigma overrides the id in turn, so the highest index
							// wins. With enigmas {a, b} both solved, idMessAlternatif[1] is used.
							for(int i=0; i<enigmas.Length; i++)
							{
								if (gamedataS.Enigmas.Contains(enigmas[i]))
								{
									messageToDisplay = idMessAlternatif[i];
								}
							}
						}
					}
					PosessibleComponent posses = GameObject.FindGameObjectWithTag("Player").GetComponent<PossessorComponent>().Possessed;
					if (posses != null)
					{
						// Checked after the enigmas, so the alternative for a matching possessed
						// object wins over them.
						for(int i=0; i<objectsToPosses.Length; i++)
						{
							if (objectsToPosses[i] == posses.name)
							{
								messageToDisplay = idMessAlternatifObjects[i];
							}
						}
					}



					// With neither flag the default place is used, which is the player or
					// positionPlaceText. TextPlaceAtParentPosition uses this object's position,
					// and otherwise positionPlaceText is used.
					if (!fixTextPlace && !TextPlaceAtParentPosition)
					{
						Display(message, messageToDisplay);
					}
					else if(TextPlaceAtParentPosition)
					{
						Display(message, messageToDisplay, this.transform.position);
					}
					else
					{
						Display(message, messageToDisplay, positionPlaceText);
					}

					if (isLookingTriggEnigma)
					{
						thisEnigma.activTrigg();
					}

					if (journalEnigma != null)
					{
						// The journal enigma fires unless the named blocking enigma is set and
						// already solved.
						if(dontTriggerEnigmaIfOtherIsTriggered == null || !GameSingleton.Instance.GameDataManager.Enigmas.Contains(dontTriggerEnigmaIfOtherIsTriggered))
						{
							journalEnigma.activTrigg();
						}
					}
				}
			}
		}

        
        /// <summary>
        /// The shorter overloads fill in defaults: no position, speaker tag Player, emotion 0, and
        /// not a cutscene.
        /// </summary>
        public virtual void Display(string mess, string id)
		{
			this.Display (mess, id, null);
		}

		public virtual void Display(string mess, string id, Vector3? position)
		{
			this.Display (mess, id, position, "Player");
		}

		public virtual void Display(string mess, string id, Vector3? position, string speakerTag)
		{
			this.Display (mess, id, position, speakerTag, 0);
		}

		public virtual void Display(string mess, string id, Vector3? position, string speakerTag, int emotion)
		{
			this.Display (mess, id, position, speakerTag, emotion, false);
		}

		public virtual void Display(string mess, string id, Vector3? position, string speakerTag, int emotion, bool cutscene)
		{
			// An empty id does nothing at all: no box, no lock and no sound.
			if(id != string.Empty)
			{
				cutscn = cutscene;

				GameObject canvas = GameObject.Find ("Canvas_UI");
				GameObject messageBoxPrefab = (GameObject)Resources.Load ("Prefabs/MessageBox", typeof(GameObject));

				newCamBox = Instantiate (messageBoxPrefab);
				pDialogMessage = newCamBox.transform.FindChild ("Label").GetComponent<Text> ();

				newCamBox.transform.SetParent (canvas.transform);

				newCamBox.transform.localScale = Vector3.one;

				float x = 0;
				float y = 0;
				float effecY = 0;
				float effecX = 0;

				// A value of -1 means no font size is saved, so the default font size is used.
				int baseFontSize = PlayerPrefs.GetInt("FontSize", -1);
				if (baseFontSize == -1){
					baseFontSize = FontController.DEFAULT_FONT_SIZE;
				}
				pDialogMessage.fontSize = baseFontSize;

				//set message text according to id
				string sTmpMessage;
				char cSpeaker;
				TextUtils.GetLocalizationData(id, out sTmpMessage, out cSpeaker);
				// An empty localized text leaves the prefab label's text in place.
				if(sTmpMessage != string.Empty)
				{
					pDialogMessage.text = sTmpMessage;
				}

				// The speaker letter picks one of four box sprites, and any other letter keeps the
				// prefab sprite.
				switch (cSpeaker)
				{
				case 'A':
					newCamBox.GetComponent<Image> ().sprite = GlobalSettings.Instance.abigailTextBox;
					break;
				case 'E':
					newCamBox.GetComponent<Image> ().sprite = GlobalSettings.Instance.elriasTextBox;
					break;
				case 'H':
					newCamBox.GetComponent<Image> ().sprite = GlobalSettings.Instance.haborymTextBox;
					break;
				case 'M':
					newCamBox.GetComponent<Image> ().sprite = GlobalSettings.Instance.malphasTextBox;
					break;
				}

				Vector2 touchPosition;
				// Without a position, the box goes to the player, or to positionPlaceText when
				// fixTextPlace is set.
				if (!position.HasValue)
				{
					if (!fixTextPlace)
					{
						GameObject player = GameObject.FindGameObjectWithTag("Player");
						touchPosition = player.transform.position;
					}
                    else
                    {
						touchPosition = positionPlaceText;
					}
				}
				else
				{
					touchPosition = position.Value;
				}

				
				effecX = xMess;
				effecY = yMess;
				
				// The width stays at least 200 and grows to 110% of the text width, capped at 300.
				// A preferred width of 150 gives 200, 250 gives 275, and 300 gives 300.
				if (xMess < (pDialogMessage.preferredWidth * 1.1f))
				{
					effecX = (pDialogMessage.preferredWidth * 1.1f);
					if (effecX > 300)
					{
						effecX = 300;
					}
				}

				// The height becomes the text height plus 26 when that exceeds 80, so a text
				// height of 70 gives 96.
				if (yMess < (pDialogMessage.preferredHeight + 26.0f))
				{
					effecY = (pDialogMessage.preferredHeight + 26.0f);
				}
				
				newCamBox.GetComponent<RectTransform>().sizeDelta = new Vector2(effecX, effecY);
				// The world position is set first, then z is zeroed in canvas space and the local
				// x and y are read back for clamping.
				newCamBox.transform.position = touchPosition;
				Vector3 pos = newCamBox.transform.localPosition;
				pos.z = 0.0f;
				newCamBox.transform.localPosition = pos;
				touchPosition.x = newCamBox.transform.localPosition.x;
				touchPosition.y = newCamBox.transform.localPosition.y;

				x = touchPosition.x + effecX;
				y = touchPosition.y + effecY;
				
				float heightEcran = canvas.GetComponent<RectTransform>().sizeDelta.y;
				float widthEcran = canvas.GetComponent<RectTransform>().sizeDelta.x;
				
				// The box's x plus its width is kept within half the canvas width. With a canvas
				// width of 800, local x 300 and box width 200, x is 500, so 100 is taken off and
				// the box moves to 200.
				if (x > widthEcran/2)
				{
					touchPosition.x = touchPosition.x - (x - widthEcran/2);
				}
				else if(x < -widthEcran/2)
				{
					touchPosition.x = touchPosition.x - (x - -widthEcran/2);
				}
				
				if (y > heightEcran/2)
				{
					touchPosition.y = touchPosition.y - (y - heightEcran/2);
				}
				else if(y < -heightEcran/2)
				{
					touchPosition.y = touchPosition.y - (y - -heightEcran/2);
				}

				newCamBox.transform.localPosition = touchPosition;
				newCamBox.transform.SetAsFirstSibling();

				boxOn = true;

				mTimeOut = Time.time + 8.0f;

				pDialogMessage.enabled = false;

				timer = 0f;

				// The speaker found by tag is kept as lastSpeaker so a subclass can stop its sound
				// later.
				GameObject speakerObj = GameObject.FindWithTag (speakerTag);
				CharacterSoundComponent speaker = speakerObj.GetComponent<CharacterSoundComponent> ();
				lastSpeaker = speaker;
				if (speaker != null)
				{
					speaker.playSound (emotion, 0.025f);
				}

				// Resetting mNextAction starts the one-second wait before a click can close the
				// box.
				mNextAction = 0;
				boxOn = true;

				if(!cutscene)
				{
					Utils.enableDisablePlayerControl(true, this.gameObject.GetHashCode().ToString());
				}
			}
		}
	}
}
