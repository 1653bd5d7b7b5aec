using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Sprites;

namespace Goetia
{
	/// <summary>
	/// Starts from Trigger. Start skips the scene if it is already saved, or if the enigma
	/// EnigmaDisableCutscene is already recorded.
	/// </summary>
	public class CutSceneEasterEgg : CutSceneStatic
	{
		public override void Start()
		{
			manager = GameSingleton.Instance.GameDataManager;
			List<string> cutScenes = manager.CutScenes;
			foreach (string cutScene in cutScenes) {
				if (cutScene.Contains (name)) {
					isTrigger = true;
				}
			}

			if (EnigmaDisableCutscene != string.Empty && manager.Enigmas.Contains(EnigmaDisableCutscene)) {
				isTrigger = true;
			}

			if (!isTrigger) {
				player = GameObject.FindGameObjectWithTag ("Player");
				states = new CutSceneObject[2];
				states[0] = new CutSceneObject("EasterEgg", null, null);
				states[1] = new CutSceneObject("End", "END",null);
			} else if (GetComponent<Collider2D>()) {
				// The collider is turned off so a scene that is already done cannot be triggered
				// again.
				GetComponent<Collider2D>().enabled = false;
			}
		}

		public override void Update ()
		{
			if (!isTrigger) {
				// Checked every frame until the scene starts, so saving this name elsewhere keeps
				// it from starting; once started, it plays to its end.
				List<string> cutScenes = manager.CutScenes;
				foreach (string cutScene in cutScenes) {
					if (!go && cutScene.Contains (name)) {
						isTrigger = true;
					}
				}
				if (go) {
					AnimatorStateInfo stateInfo = anim.GetCurrentAnimatorStateInfo (0);
					if (indiceEtatCour >= states.Length) {
						CheckUiIsOn ();
						if (musicToPlay != string.Empty) {
							GameObject.Find ("SoundManager").GetComponent<MusicSingleton> ().playEventMusic (musicToPlay);
						}
						//Si on a parcouru tous les états de l'animation et les messages associés on va changer de level
						Vector3 temp = player.transform.position;
						// With dontSave the name is not recorded, so the scene can play again
						// after a reload.
						if (!dontSave) {
							manager.UpdateCutScene (name);
						}
						Utils.enableDisablePlayerControl (false, gameObject.GetHashCode ().ToString ());
						Utils.enableDisableScrolling (false, gameObject.GetHashCode ().ToString ());
						player.GetComponent<PossessorComponent> ().unpossessDisabled = false;
						enableDisable (1);
						player.GetComponent<GhostieComponent> ().resetTarget ();
						player.GetComponent<GhostieComponent> ().isTargetLocked = false;
						finalizeCutscene ();
						player.transform.position = temp;
						if (enableEngima!=null && enableEngima != string.Empty){
							Debug.LogWarning("Deprecated attribute, use CutSceneComponent.JournalEnigma");
							GameObject LevelHelperInst = GameObject.Find ("LevelHelper");
							if (LevelHelperInst != null) {
								GameSingleton gameHelp = LevelHelperInst.GetComponent<GameSingleton> ();
								if (gameHelp != null) {
									gameHelp.GameDataManager.UpdateEnigma (enableEngima);
								}
							}
						}

						// Deactivating the object ends Update and triggers for the rest of this
						// load.
						go = false;
						gameObject.SetActive(false);
					} else if ((states [indiceEtatCour] != null) && (stateInfo.IsName (states [indiceEtatCour].NomEtat))) {
						//Pour chaque etat dans le quel on peut afficher la message box...
						if(fixMessageBoxPosition){
							afficheDial(messageBoxPosition);
						} else {
							afficheDial();
						}
					} else {
						//Si l'animator est arrivé à la fin d'une étape de l'animation on passe à l'étape suivante et on remet l'indice des messages à zéro
						if (indiceEtatCour < states.Length) {
							indiceEtatCour++;
							indiceMessCour = 0;
						}
					}
				}
			}
		}

		//Methode appelée par le trigger correspondant 
		protected override void Trigger()
		{
			// Repeated triggers are ignored while the scene runs.
			if(go){
				return;
			}
			// go turns true only when player control is actually taken. If that fails, nothing
			// else is set up and a later trigger retries.
			go = Utils.enableDisablePlayerControl(true, gameObject.GetHashCode().ToString());
			if(go){

				Utils.enableDisableScrolling(true, gameObject.GetHashCode().ToString());
				if(anim==null){
					anim = GetComponent<Animator>();
				}
				if(anim ==null){
					Debug.LogError("Missing animator");
					// Nothing can play: what was taken above is given back.
					Utils.enableDisableScrolling(false, gameObject.GetHashCode().ToString());
					Utils.enableDisablePlayerControl(false, gameObject.GetHashCode().ToString());
					go = false;
					return;
				}

				// Restarts from the first state on every accepted trigger.
				indiceEtatCour = 0;
				portalToEnable = new List<BoxCollider2D>();
				objectsToEnable = new List<Collider2D>();
			
				enableDisable(0);
				player.GetComponent<PossessorComponent>().unpossessDisabled = true;
			
				anim.runtimeAnimatorController = animCutScene;

				messBox = gameObject.GetComponent<MessageBoxComponent>();
			}
		}
	}
}
