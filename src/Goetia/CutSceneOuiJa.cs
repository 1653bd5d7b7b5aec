/*
 * Plays the ouija cutscene once the exit sprite is fully opaque and no message box is open, unless
 * a recorded cutscene name already contains this object's name. Start disables letter detection on
 * the board. Once started, Update drives the Animator on animatorObject through 15 states, writing
 * the ouija lines on the board and showing the other lines as dialogue. At the end it records the
 * cutscene, re-enables the exit collider and, one second later, letter detection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Goetia;
using UnityEngine.SceneManagement;

namespace Goetia
{
public class CutSceneOuiJa : CutSceneComponent
{
	public RuntimeAnimatorController animCutScene;

	public string enigmaPrereq;
	public GameObject animatorObject;
	
	private bool go;
	private bool isTrigger;
	private GameDataManager manager;
	private ouijaController ouija;
	private bool lastOuijaWrittingValue;

	private void Start()
	{
		ouija = GameObject.Find("ouija").GetComponent<ouijaController>();
		manager = GameSingleton.Instance.GameDataManager;
		
		foreach (string d in manager.CutScenes){
			if(d.Contains(this.name))
			{
				isTrigger = true;
			}
		}
	   
		indiceEtatCour = -1;
		portalToEnable = new List<BoxCollider2D>();

		if (!isTrigger){

			states = new CutSceneObject[15];
			
			states[0] =  new CutSceneObject("Text1","OkText1", new string[1]{"03_06_grenier_ouija_action"});

			states[1] = new CutSceneObject("Text2","OkText2",  new string[1]{"03_06_grenier_ouija_cutscene1"});

			states[2] = new CutSceneObject("Text3","OkText3",  new string[1]{"03_06_grenier_ouija_cutscene2"});

			// ouija
			states[3] = new CutSceneObject("OuiJa1","OkOuiJa1",  new string[1]{"03_06_grenier_ouija_cutscene3"});
			
			states[4] =  new CutSceneObject("Text4","OkText4", new string[1]{"03_06_grenier_ouija_cutscene4"});

			// ouija
			states[5] = new CutSceneObject("ouijaVibrating1",null, null);
			
			states[6] = new CutSceneObject("Text5","OkText5",  new string[1]{"03_06_grenier_ouija_cutscene5"});

			states[7] = new CutSceneObject("Text6","OkText6",  new string[1]{"03_06_grenier_ouija_cutscene6"});

			// ouija
			states[8] = new CutSceneObject("OuiJa2","OkOuiJa2",  new string[1]{"03_06_grenier_ouija_cutscene7"});
			
			states[9] = new CutSceneObject("Text7","OkText7",  new string[1]{"03_06_grenier_ouija_cutscene8"});

			// ouija
			states[10] = new CutSceneObject("OuiJa3","OkOuiJa3",  new string[1]{"03_06_grenier_ouija_cutscene9"});
			
			states[11] =  new CutSceneObject("Text8","OkText8", new string[1]{"03_06_grenier_ouija_cutscene10"});

			states[12] = new CutSceneObject("ouijaVibrating2",null, null);
			
			states[13] = new CutSceneObject("Text9","OkText9",  new string[1]{"03_06_grenier_ouija_cutscene11"});

			states[14] = new CutSceneObject("Text10","END",  new string[1]{"03_06_grenier_ouija_cutscene12"});

			//Variables
			player = GameObject.FindGameObjectWithTag("Player");
			
			// Letter detection stays disabled for the whole cutscene, until DelayEnableDetect
			// turns it back on.
			ouija.transform.FindChild("ColliderOuiJa").GetComponent<OuiJaDetectLetter>().disable = true;
		}
	}
	
	private void Update()
	{
		if (!isTrigger) 
		{
			if (go)
			{
				CheckUiIsOn();
				// Assigning animCutScene waits for the first frame after go is set; the index then
				// moves to state 0.
				if (indiceEtatCour == -1)
				{
					anim.runtimeAnimatorController =  animCutScene; 

					indiceEtatCour++;
				}
				else if (indiceEtatCour >= states.Length)
				{
					indiceMessCour = 0;
					isTrigger = true;
					
					manager.UpdateCutScene(name);

					GameObject.Find("exit").GetComponent<Collider2D>().enabled = true;

					// Letter detection returns one second later, while the exit collider is
					// enabled at once.
					StartCoroutine(DelayEnableDetect());
					stopBlackBar();
				}
				else if (states[indiceEtatCour] != null && anim.GetCurrentAnimatorStateInfo(0).IsName(states[indiceEtatCour].NomEtat))
				{
					// The match is case-sensitive: OuiJa1 to OuiJa3 use the board, while the
					// ouijaVibrating states fall through to afficheDial.
					if (states[indiceEtatCour].NomEtat.Contains("OuiJa"))
					{
						// lastOuijaWrittingValue latches true once writing is seen, so this fires
						// on the frame writing stops. The order is: write, latch true, finish
						// writing, then set the state's trigger bool once and clear the latch.
						if (lastOuijaWrittingValue && !ouija.isWriting)
						{
							// An END trigger would advance the index directly instead of setting
							// an Animator bool.
							if (states[indiceEtatCour].TriggerName != "END")
							{
								anim.SetBool(states[indiceEtatCour].TriggerName, true);
								lastOuijaWrittingValue = false;
							}else{
								indiceEtatCour++;
							}
						}
						else if (!ouija.isWriting && !lastOuijaWrittingValue && !anim.GetBool(states[indiceEtatCour].TriggerName))
						{				
							// Only the first message key is written on the board, once: a trigger bool
							// already set means it was written while the Animator is still leaving.
							Pair<char, string> result = Localization.GetTextFromKey(states[indiceEtatCour].Messages[0]);
							
							ouija.writeWord(result.Second);
						}
						// Only a true value is copied, so the latch is cleared solely by the
						// branch above.
						if (ouija.isWriting) {
							lastOuijaWrittingValue = ouija.isWriting;
						}
					}
					else
					{
						afficheDial();
					}
				}
				else if (indiceEtatCour < states.Length)
				{
					indiceEtatCour++;
					indiceMessCour = 0;
				}
			}
			else
			{
				// The start waits for the exit sprite's alpha to reach 1 and for any
				// MessageBox-tagged object to close.
				if(GameObject.Find("exit").GetComponent<SpriteRenderer>().color.a >= 1f)
				{
					GameObject messageBox = GameObject.FindGameObjectWithTag("MessageBox");
					if (messageBox == null)
					{
						go = true;
						anim = animatorObject.GetComponent<Animator>();
						player.GetComponent<GhostieComponent>().distArret = 0f;

						messBox = gameObject.GetComponent<MessageBoxComponent>();

						startBlackBar();

						// The exit collider stays disabled until the final branch enables it
						// again.
						GameObject.Find("exit").GetComponent<Collider2D>().enabled = false;
					}
				}
			}
		}		
	}
	
	IEnumerator DelayEnableDetect()
	{
		yield return new WaitForSeconds(1.0f);
		ouija.transform.FindChild("ColliderOuiJa").GetComponent<OuiJaDetectLetter>().disable = false;
	}
}
}
