using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Sprites;

namespace Goetia
{
	/// <summary>
	/// Unlike the start scene, this one begins when the prerequisite enigma triggers, not when a
	/// collider is entered.
	/// </summary>
	public class CutSceneElriasEnd : CutSceneElriasStart
	{
		void Start()
		{
			manager = GameSingleton.Instance.GameDataManager;
			List<string> cutScenes = manager.CutScenes;
			foreach (string cutScene in cutScenes) {
				if (cutScene.Contains (name)) {
					isTrigger = true;
				}
			}
			//On met l'etat courant avant le premier état pour pouvoir suspendre le temps que le groom approche l'elrimator
			indiceEtatCour = -1;
			portalToEnable = new List<BoxCollider2D>();
			if (!isTrigger) {
				states = new CutSceneObject[5];
				states [0] = new CutSceneObject ("SilentHillElrias", null, null);
				states [1] = new CutSceneObject("SpeakElrias1", "OkElrias1", new string[]{ "02_11_caverne-cachee_ElriasOK1" , "02_11_caverne-cachee_ElriasOK2" });
				states [2] = new CutSceneObject ("ExitElrias", null, null);
				states [3] = new CutSceneObject("Idle1", "OkText1", new string[]{ "02_11_caverne-cachee_ElriasOK3" , "02_11_caverne-cachee_ElriasOK4" });
				states[4] = new CutSceneObject("End", "END",null);

				player = GameObject.FindGameObjectWithTag("Player");
			} else {
				// Already seen: the animated object is removed so it does not stay in the scene.
				Destroy (animatorObject);
			}

			// Found by exact name here. An object named enigmaPrereq must exist, even when the
			// scene is already seen.
			enigma = GameObject.Find (enigmaPrereq).GetComponent<EnigmaComponent>();
		}

		void Update()
		{
			if (!isTrigger) {
				if (go) {
					doCutscene ();
				} else {
					GameObject myBox = GameObject.FindGameObjectWithTag("MessageBox");
					// Waits for any open message box to close before taking over.
					if (enigma.trigger && myBox == null) {
						go = true;
						anim = animatorObject.GetComponent<Animator>();
						DisabledPlayer(initPosition);
						// Parented to the platform so the player moves with it while the scene
						// plays.
						player.transform.parent = GameObject.Find("elrimator").transform;
						Utils.enableDisableScrolling (true, gameObject.GetHashCode ().ToString ());
						messBox = gameObject.GetComponent<MessageBoxComponent>();
						portalToEnable = new List<BoxCollider2D>();
						objectsToEnable = new List<Collider2D>();
						
						enableDisable(0);
						startBlackBar ();
					}
				}
			}
		}

		protected override void doCutscene()
		{
			if (isInitPosition) {
				//On met le time scale du l'animator à 0 si le menu est activé
				CheckUiIsOn ();
				GhostieComponent ghostieComponent = player.GetComponent<GhostieComponent>();

				//Si on vient de commencer la cutscene on reactive l'astar du joueur et on déploie ledit joueur
				if (indiceEtatCour == -1) {
					// Undoes DisabledPlayer so the animation can move the player, and swaps in the
					// cutscene controller.
					Utils.enableDisablePlayerControl (true, gameObject.GetHashCode().ToString());
					player.GetComponent<PossessorComponent>().unpossessDisabled = true;
					ghostieComponent.Astar = true;
					ghostieComponent.isTargetLocked = false;
					anim.runtimeAnimatorController = animCutScene;
					indiceEtatCour++;
					//Si on a parcouru tous les états de l'animation et les messages associés on va changer de level
				} else if (indiceEtatCour >= states.Length) {
					indiceMessCour = 0;
					// The controller is cleared and the player unparented before its position is
					// saved.
					anim.runtimeAnimatorController = null;
					player.transform.parent = null;
					Vector3 temp = player.transform.position;
					Utils.enableDisablePlayerControl(false, gameObject.GetHashCode().ToString());
					player.GetComponent<PossessorComponent>().unpossessDisabled = false;
					isTrigger = true;
					manager.UpdateCutScene (name);
					Utils.enableDisableScrolling (false, gameObject.GetHashCode().ToString());
					enableDisable(1);
					stopBlackBar();					
					player.transform.position = temp;
					Destroy (animatorObject);
				} else {
					if ((states [indiceEtatCour] != null) && (anim.GetCurrentAnimatorStateInfo (0).IsName (states [indiceEtatCour].NomEtat))) {
						if (states [indiceEtatCour].NomEtat.Contains ("Elrias")) {
							//On affiche la message box du pnj au lieu de la message box de Ghost
							afficheDial (elriasPosition, "Elrias", 0);
						} else {
							afficheDial ();
						}
					} else {
						//Si l'animator est arrivé à la fin d'une étape de l'animation on passe à l'étape suivante et on remet l'indice des messages à zéro
						if (indiceEtatCour < states.Length) {
							indiceEtatCour++;
							indiceMessCour = 0;
						}
					}
				}
			} else {
				//Sinon on continue le déplacement de la plateforme jusqu'à la position initiale puis on active l'animator de la plateforme
				//lorsqu'elle y est arrivée
				Vector3 parcours = initPosition-player.transform.position;
				float dist = 0.0f;
				dist = parcours.magnitude;
				parcours.Normalize ();

				//camera movement
				parcours = initPositionCam-Camera.main.transform.position;
				float dist2 = parcours.magnitude;
				parcours.Normalize ();
				// The camera covers 1/40 of the remaining gap each frame. With a gap of 4 it moves
				// 0.1, then 0.0975.
				Vector3 move = Camera.main.transform.position+parcours*dist2/40;
				Vector3 cameraPosition = ReboundCameraTravelling.ReboundCamera (move);
				// When the rebound clamps the camera, the target is clamped too, so it stops
				// chasing a position it cannot reach.
				if (cameraPosition.x != move.x) {
					move.x = cameraPosition.x;
					initPositionCam.x = cameraPosition.x;
				}
				if (cameraPosition.y != move.y) {
					move.y = cameraPosition.y;
					initPositionCam.y = cameraPosition.y;
				}
				Camera.main.transform.position = move;

				// Only the player's distance decides arrival. The camera may still be moving.
				if (dist < 0.05) {
					isInitPosition = true;
					Utils.enableDisablePlayerControl (true, gameObject.GetHashCode().ToString());
				}
			}
		}
	}
}
