/*
 * Shows a stele overlay whose localized names sit in pairs across left and right UI texts. doIt
 * records the codex entry, builds the overlay through the inherited initImg and fills the first
 * pair. Update repeats the base fade logic and also fades the title and both texts with the sprite
 * alpha. ChangePage moves through namesToDisplay a pair at a time. After each step indiceCour
 * points at the right-hand entry of the pair, or one past the end, which is why both page tests
 * accept two values.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Goetia
{
	public class ActionSteleComponent : ActionShowImageComponent
	{
		public Text uiTextL;
		public Text uiTextR;
		public	Text	uiTextTitle;
		public	string[]	namesToDisplay;

		public override bool IsFirstPage
		{
			// The first pair leaves the index at 1, or at 0 before doIt has run.
			get { return indiceCour == 1 || indiceCour == 0;}
		}

		public override bool IsLastPage
		{
			// With an odd count the last pair has no right entry, so the index ends equal to
			// Length; for example, 5 names end at 5.
			get { return indiceCour == (namesToDisplay.Length-1) || indiceCour == (namesToDisplay.Length );}
		}

		void Update()
		{
			if ((messageComponent == null	&& img) || (multiMessageBox == null && img && !messageComponent.BoxOn)
				|| (img && !messageComponent.BoxOn && !multiMessageBox.goDisplay))
			{
				// Escape is read only inside the guarded block and without the UiIsOn check used
				// by the base class.
				if (Input.GetKeyUp(KeyCode.Escape))
					Close();
				if (fadeIn)
				{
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
					imgRend.color = new Color(imgRend.color.r, imgRend.color.g, imgRend.color.b, imgRend.color.a + Time.deltaTime);
					foreach (SpriteRenderer rend in allRenderers)
						rend.color = imgRend.color;
					// The texts keep their own colour and take only the sprite's alpha.
					uiTextL.color = new Color(uiTextL.color.r, uiTextL.color.g, uiTextL.color.b, imgRend.color.a);
					uiTextR.color = new Color(uiTextR.color.r, uiTextR.color.g, uiTextR.color.b, imgRend.color.a);
					uiTextTitle.color = new Color(uiTextTitle.color.r, uiTextTitle.color.g, uiTextTitle.color.b, imgRend.color.a);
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
					uiTextL.color = new Color(uiTextL.color.r, uiTextL.color.g, uiTextL.color.b, imgRend.color.a);
					uiTextR.color = new Color(uiTextR.color.r, uiTextR.color.g, uiTextR.color.b, imgRend.color.a);
					uiTextTitle.color = new Color(uiTextTitle.color.r, uiTextTitle.color.g, uiTextTitle.color.b, imgRend.color.a);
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
				timer += Time.deltaTime;
			}
		}

		public override void doIt()
		{
			if (!actionBlocked)
			{
				// Unlike the base doIt, this does not invoke doit_event or consult the enigma.
				GameObject go = GameObject.Find("LevelHelper");
				GameSingleton singleton = null;
				GameDataManager gdm = null;
				if (go != null)
				{
					singleton = go.GetComponent<GameSingleton>();
					if (singleton != null && !dontAddThisToTheCodex)
					{
						gdm = singleton.GameDataManager;
						gdm.UpdateCodex(imgName);
					}
				}
				initImg();
				string name;
				char speaker;
				// Fills the left side from entry 0 and the right side from entry 1, leaving the
				// index at 1. With a single entry the right side stays empty.
				Goetia.TextUtils.GetLocalizationData(namesToDisplay[indiceCour], out name, out speaker);
				// An empty localized name leaves the previous left text unchanged.
				if (name != string.Empty)
					uiTextL.text = name;
				++indiceCour;
				name = string.Empty;
				// Guards the single-entry case, where index 1 is already past the end.
				if (indiceCour < namesToDisplay.Length)
					Goetia.TextUtils.GetLocalizationData(namesToDisplay[indiceCour], out name, out speaker);
				if (name != string.Empty)
					uiTextR.text = name;
				else
					uiTextR.text = string.Empty;
			}
			else if (idMessage != string.Empty)
				messageComponent.Display(message, idMessage);

		}

		public override void ChangePage(bool next)
		{
			// Forward trace with 4 names from index 1: the index goes to 2, the left text takes
			// entry 2, then the index goes to 3 and the right text takes entry 3. From 3, the next
			// step gives 4, which is out of range, so the overlay closes.
			if (timer > 0.25f && textOn)
			{
				GetComponent<AudioSource>().clip = (AudioClip)Resources.Load("sounds/" + soundPath, typeof(AudioClip));
				GetComponent<AudioSource>().Play();
				if (monoPage || next)
					indiceCour++;
				else
					indiceCour--;
				if (indiceCour < namesToDisplay.Length && indiceCour >= 0)
				{
					// Going back moves two entries before the first read, so from index 3 entry 1
					// goes to the right text and entry 0 to the left, and the index is restored to
					// 1.
					if (!next)
						indiceCour--;
					string name;
					char speaker;
					Goetia.TextUtils.GetLocalizationData(namesToDisplay[indiceCour], out name, out speaker);
					if (name != string.Empty)
					{
						if (monoPage || next)
							uiTextL.text = name;
						else
							uiTextR.text = name;
					}
					if (monoPage || next)
						indiceCour += 1;
					else
						indiceCour -= 1;
					// In the forward direction, a missing right-hand entry clears the right text
					// so that no name from the previous pair stays on screen.
					if (indiceCour < namesToDisplay.Length)
					{
						Goetia.TextUtils.GetLocalizationData(namesToDisplay[indiceCour], out name, out speaker);
						if (!next)
							indiceCour += 1;
						if (name != string.Empty)
						{
							if (monoPage || next)
								uiTextR.text = name;
							else
								uiTextL.text = name;
						}
						else if (monoPage || next)
							uiTextR.text = string.Empty;
						else
							uiTextL.text = string.Empty;
					}
					else
						uiTextR.text = string.Empty;
					timer = 0;
				}
				else
					Close();
			}
		}
	};
}
