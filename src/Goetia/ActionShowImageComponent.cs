/*
 * Displays a series of book-page sprites as a fading overlay when the action fires, then restores
 * the player's control when it closes. doIt records the pages in the codex, checks the sibling
 * enigma, may queue messages, and then calls initImg to spawn the overlay. Update runs the fade-in
 * and fade-out one frame at a time, but only while no message box is showing, and ChangePage and
 * Close act on the shared indiceCour, timer and textOn state. Once the overlay has faded out,
 * DelayEnableDisable unlocks objects, portals, scrolling and control, triggers the enigma, and
 * shows the after-click messages and a codex tutorial.
 */
using UnityEngine;
using System.Collections;

namespace Goetia
{
	public class ActionShowImageComponent : ActionComponent
	{
		/// <summary>
		/// Page resource names, loaded from "Books/"; when isLocalized is set, "_" plus
		/// Localization.language is appended.
		/// </summary>
		public	string[]	imgName;
		public bool	noEnigma;
		public bool	monoPage;
		public bool	isLocalized = true;
		public string		idMessageAfterAction = string.Empty;
		public	string[]	idsMessagesBeforeClick;
		public	string[]	idsMessagesAfterClick;
		public bool		needObjectToSee;
		public string		objectName;
		public string		openSound = string.Empty;
		public string		musicToPlay;
		public bool		displayIdsAfterClick;
		public bool		dontAddThisToTheCodex;
		public bool		playTheMusicOnlyOnce;
		/// <summary>
		/// Cutscene id that records the codex tutorial as already shown, so it appears only once.
		/// </summary>
		protected string	cutsceneTutoCodex = "cutsceneTutoCodex";
		protected Vector3	positionTuto = new Vector3(3000, 3000, 0);
		protected string	idTutoCodex = "tuto_codex1";

		protected GameObject 	img;
		protected bool		fadeIn;
		protected SpriteRenderer imgRend;
		protected SpriteRenderer[] allRenderers;
		protected float		timer;
		/// <summary>
		/// True from the end of the fade-in until Close starts the fade-out; page changes and Close
		/// are accepted only while it is set.
		/// </summary>
		protected bool		textOn;
		protected bool		fadeOut;
		/// <summary>
		/// Index of the current page; initImg resets it to 0.
		/// </summary>
		protected int		indiceCour;
		protected GameObject 	player;
		protected GameSingleton	gameSingleton;
		public EnigmaComponent	journalEnigma;
		protected MessageBoxComponent	messageComponent;
		protected System.Collections.Generic.List<BoxCollider2D>	portalToEnable;
		protected System.Collections.Generic.List<Collider2D>	objectsToEnable;
		protected MultiMessageBoxComponent	multiMessageBox;

		public virtual bool IsFirstPage
		{
			get { return indiceCour == 0; }
		}

		public virtual bool IsLastPage
		{
			get { return indiceCour == (imgName.Length - 1);}
		}

		/// <summary>
		/// doIt invokes doit_event, so an empty event is created here when none was assigned.
		/// </summary>
		void	Start()
		{
			player = GameObject.FindGameObjectWithTag("Player");
			gameSingleton = GameObject.Find("LevelHelper").GetComponent<GameSingleton>();
			messageComponent = gameObject.GetComponent<MessageBoxComponent>();
			portalToEnable = new System.Collections.Generic.List<BoxCollider2D>();
			objectsToEnable = new System.Collections.Generic.List<Collider2D>();
			multiMessageBox = GetComponent<MultiMessageBoxComponent>();
			possessor = player.GetComponent<PossessorComponent>();
			if (doit_event == null)
				doit_event = new UnityEngine.Events.UnityEvent();
		}

		void	Update()
		{
			if (Input.GetKeyUp(KeyCode.Escape) && !gameSingleton.UiIsOn())
				Close();
			// The action is enabled only while the possessed object's name contains objectName;
			// for example, objectName "key" matches "key_gold".
			if (needObjectToSee)
			{
				if (possessor.Possessed != null)
				{
					if (possessor.Possessed.name.Contains(objectName))
						actionDisabled = false;
					else
						actionDisabled = true;
				}
				else
					actionDisabled = true;
			}
			// The fades advance only while an image exists and no message box is open, so messages
			// shown by doIt hold the overlay until they are dismissed.
			if ((messageComponent == null	&& img) || (multiMessageBox == null && img && !messageComponent.BoxOn)
				|| (img && !messageComponent.BoxOn && !multiMessageBox.goDisplay))
			{
				if (fadeIn)
				{
					// An alpha of exactly 0 marks the first fade-in frame: control and scrolling
					// are locked here, and the opening sound plays, falling back to soundPath when
					// openSound is empty.
					if (imgRend.color.a == 0)
					{
						Utils.enableDisablePlayerControl(true, gameObject.GetHashCode().ToString());
						possessor.unpossessDisabled = true;
						Utils.enableDisableScrolling(true, gameObject.GetHashCode().ToString());
						if (openSound == string.Empty)
						{
							GetComponent<AudioSource>().clip = (AudioClip)Resources.Load("sounds/" + soundPath, typeof(AudioClip));
							GetComponent<AudioSource>().Play();
						}
						else
						{
							GetComponent<AudioSource>().clip = (AudioClip)Resources.Load("sounds/" + openSound, typeof(AudioClip));
							GetComponent<AudioSource>().Play();
						}
					}
					// Alpha rises by Time.deltaTime, so a full fade takes about one second; at 60
					// fps each frame adds about 0.017.
					imgRend.color = new Color(imgRend.color.r, imgRend.color.g, imgRend.color.b, imgRend.color.a + Time.deltaTime);
					// Child renderers copy the whole colour of the main sprite, not just its
					// alpha.
					foreach (SpriteRenderer rend in allRenderers)
						rend.color = imgRend.color;
					if (imgRend.color.a >= 1)
					{
						textOn = true;
						fadeIn = false;
					}
				}
				if (fadeOut)
				{
					imgRend.color = new Color(imgRend.color.r, 
						imgRend.color.g, imgRend.color.b,
						imgRend.color.a - Time.deltaTime);
					foreach (SpriteRenderer rend in allRenderers)
						rend.color = imgRend.color;
					// At zero alpha the overlay is destroyed, the after-action message is shown,
					// and unlocking is deferred to the coroutine.
					if (imgRend.color.a <= 0)
					{
						Destroy(img);
						if (idMessageAfterAction != string.Empty)
							messageComponent.Display(message, idMessageAfterAction);
						StartCoroutine(DelayEnableDisable());
						fadeOut = false;
						if (journalEnigma != null)
							journalEnigma.activTrigg();
					}
				}
				// Time since the last page change; ChangePage ignores input until it passes 0.25
				// seconds.
				timer += Time.deltaTime;
			}
		}

		public virtual void	ChangePage(bool next)
		{
			if (timer > 0.25f && textOn)
			{
				GetComponent<AudioSource>().clip = (AudioClip)Resources.Load("sounds/" + soundPath, typeof(AudioClip));
				GetComponent<AudioSource>().Play();
				if (next)
					indiceCour++;
				else
					indiceCour--;
				// Stepping off either end closes the overlay; with 3 pages, going next from index
				// 2 gives 3, which is not below 3, so Close runs.
				if (indiceCour < imgName.Length && indiceCour >= 0)
				{
					timer = 0;
					// For example, imgName[1] = "page2" with language L loads "Books/page2_L".
					string	name = "Books/" + imgName[indiceCour];
					if (isLocalized)
						name = name + "_" + Localization.language;
					img.GetComponent<SpriteRenderer>().sprite = Resources.Load(name, typeof(Sprite)) as Sprite;
				}
				else
					Close();
			}
		}

		public void Close()
		{
			// Requests made mid-fade or before the text is on are ignored.
			if (!fadeIn && !fadeOut && textOn)
			{
				fadeOut = true;
				textOn = false;
			}
		}

		protected IEnumerator DelayEnableDisable()
		{
			yield return new WaitForSeconds(0.005f);
			// Mode 1 releases the objects and portals blocked by initImg's mode 0, under the same
			// hash-code key.
			enableDisable(1);
			Utils.enableDisableScrolling(false, gameObject.GetHashCode().ToString());
			Utils.enableDisablePlayerControl(false, gameObject.GetHashCode().ToString());
			possessor.unpossessDisabled = false;
			var enigma = gameObject.GetComponent<EnigmaComponent>();
			if (enigma != null)
			{
				if (!noEnigma)
					enigma.activTrigg();
				// After-click messages appear only on the enigma's first activation, and
				// firstActivation is cleared here so they do not repeat.
				if (enigma.firstActivation && idsMessagesAfterClick != null && multiMessageBox != null)
				{
					enigma.firstActivation = false;
					multiMessageBox.idMess = idsMessagesAfterClick;
					multiMessageBox.Display();
				}
			}
			else if (displayIdsAfterClick)
			{
				if (idsMessagesAfterClick != null && multiMessageBox != null)
				{
					multiMessageBox.idMess = idsMessagesAfterClick;
					multiMessageBox.Display();
				}
			}
			// The codex tutorial box is shown the first time any such overlay closes, then
			// recorded as a seen cutscene.
			if (!GameSingleton.Instance.GameDataManager.CutScenes.Contains(cutsceneTutoCodex))
			{
				GameObject.Find("Canvas_UI").GetComponent<DisplayTutoBox>().Display(string.Empty, idTutoCodex, positionTuto, cutsceneTutoCodex);
				GameSingleton.Instance.GameDataManager.UpdateCutScene(cutsceneTutoCodex);
			}
			yield return null;
		}

		public override void	doIt()
		{
			if (!actionBlocked)
			{
				doit_event.Invoke();
				GameObject		go = GameObject.Find("LevelHelper");
				GameSingleton	singleton = null;
				GameDataManager	gdm = null;
				if (go != null)
				{
					singleton = go.GetComponent<GameSingleton>();
					if (singleton != null && !dontAddThisToTheCodex)
					{
						gdm = singleton.GameDataManager;
						// Every page name is added to the codex unless dontAddThisToTheCodex is
						// set or no LevelHelper/GameSingleton is found.
						gdm.UpdateCodex(imgName);
					}
				}
				if (!noEnigma)
				{
					EnigmaComponent enigma = gameObject.GetComponent<EnigmaComponent>();
					if (enigma != null && messageComponent != null)
					{
						// When the enigma's conditions hold, the overlay opens, and before the
						// first trigger the pre-trigger messages are queued ahead of it; otherwise
						// idMessage explains the refusal. When enigma or messageComponent is null,
						// nothing happens.
						if (enigma.verifTrigg())
						{
							if (enigma.trigger == false)
							{
								if (idMessagePrecTriggOk != string.Empty)
									messageComponent.Display(message, idMessagePrecTriggOk);
								if (idsMessagesBeforeClick != null && multiMessageBox != null)
								{
									multiMessageBox.idMess = idsMessagesBeforeClick;
									multiMessageBox.Display();
								}
							}
							initImg();
						}
						else
							messageComponent.Display(message, idMessage);
					}
				}
				else
				{
					if (idMessage != string.Empty)
						messageComponent.Display(message, idMessage);
					initImg();
				}
			}
			else if (idMessage != string.Empty)
				messageComponent.Display(message, idMessage);
		}

		public virtual void	initImg()
		{
			EnigmaComponent enigma = gameObject.GetComponent<EnigmaComponent>();
			if (musicToPlay != string.Empty)
			{
				// Reads as (once && !trigger) || !once, so with playTheMusicOnlyOnce the music
				// plays only until the enigma has triggered.
				if (playTheMusicOnlyOnce && !enigma.trigger || !playTheMusicOnlyOnce)
					GameObject.Find("SoundManager").GetComponent<MusicSingleton>().playEventMusic(musicToPlay);
			}
			possessor.unpossessDisabled = true;
			// Blocks objects and portals under this object's hash-code key until
			// DelayEnableDisable releases them.
			enableDisable(0);
			Utils.enableDisableScrolling(true, gameObject.GetHashCode().ToString());
			indiceCour = 0;
			string	name = "Books/" + imgName[indiceCour];
			if (isLocalized)
				name = name + "_" + Localization.language;
			img = (GameObject)Instantiate(Resources.Load("Prefabs/graphic/text/Text"));
			img.GetComponent<SpriteRenderer>().sprite = Resources.Load(name, typeof(Sprite)) as Sprite;
			var	camera = GameObject.Find("Main Camera");
			// Centred on the main camera's x and y, keeping the prefab's own z.
			img.transform.position = new Vector3(camera.transform.position.x, camera.transform.position.y, img.transform.position.z);
			fadeIn = true;
			imgRend = img.GetComponent<SpriteRenderer>();
			allRenderers = img.GetComponentsInChildren<SpriteRenderer>();
			timer = 0;
			// Page buttons get a reference back to this component so they can call ChangePage.
			foreach (ChangePageButton button in img.GetComponentsInChildren<ChangePageButton>())
				button.asic = this;
		}

		/// <summary>
		/// Forwards mode to Utils for both objects and portals; this code uses 0 to block and 1 to
		/// release.
		/// </summary>
		public void		enableDisable(int mode)
		{
			Utils.enableDisableObject(mode, gameObject.GetHashCode().ToString());
			Utils.enableDisablePortal(mode, gameObject.GetHashCode().ToString());
		}
	}
}
