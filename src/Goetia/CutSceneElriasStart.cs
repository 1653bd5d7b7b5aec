using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Sprites;

namespace Goetia
{
	/// <summary>
	/// Starts when the player sprite enters this trigger, then waits for the player to reach
	/// initPosition before the animation runs.
	/// </summary>
	public class CutSceneElriasStart : CutsceneMalphasChurchComponent
	{
		public Vector3 elriasPosition;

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
				states = new CutSceneObject[15];
				states [0] = new CutSceneObject ("enterElrias", null, null);
				states [1] = new CutSceneObject ("idle", "OkText1", new string[]{ "02_11_caverne-cachee_Elrias1" });
				states [2] = new CutSceneObject("ElriasTalk", "OkElrias1", new string[]{ "02_11_caverne-cachee_Elrias2" });
				states [3] = new CutSceneObject("idle1", "OkText2", new string[]{ "02_11_caverne-cachee_Elrias3" });
				states[4] = new CutSceneObject("ElriasTalk1", "OkElrias2", new string[]{ "02_11_caverne-cachee_Elrias4" });
				states[5] = new CutSceneObject("idle2", "OkText3", new string[]{ "02_11_caverne-cachee_Elrias5" });
				states[6] = new CutSceneObject("ElriasTalk2", "OkElrias3", new string[]{ "02_11_caverne-cachee_Elrias6" });
				states[7] = new CutSceneObject("idle3", "OkText4", new string[]{ "02_11_caverne-cachee_Elrias7" });
				states[8] = new CutSceneObject("ElriasTalk3", "OkElrias4", new string[]{ "02_11_caverne-cachee_Elrias8" });
				states[9] = new CutSceneObject("idle4", "OkText5", new string[]{ "02_11_caverne-cachee_Elrias9" });
				states[10] = new CutSceneObject("ElriasTalk4", "OkElrias5", new string[]{ "02_11_caverne-cachee_Elrias10" });
				states[11] = new CutSceneObject("idle5", "OkText6", new string[]{ "02_11_caverne-cachee_Elrias11" });
				states[12] = new CutSceneObject("ElriasTalk5", "OkElrias6", new string[]{ "02_11_caverne-cachee_Elrias12" });
				states[13] = new CutSceneObject("idle6", "OkText7", new string[]{ "02_11_caverne-cachee_Elrias13" });
				states[14] = new CutSceneObject("End","END", null);
				player = GameObject.FindGameObjectWithTag("Player");
			} else {
				// Already seen: the character render is forced fully opaque, so it shows without
				// the entrance animation.
				if(animatorObject != null){
					MeshRenderer meshRenderer= animatorObject.transform.FindChild("elriasRender").GetComponent<MeshRenderer>();
					Color temp = meshRenderer.material.color;
					temp.a=1f;
					meshRenderer.material.color=temp;
				}
			}
			// Matched by Contains on tagged objects. If several names match, the last one found
			// wins.
			GameObject[] enigmas =  GameObject.FindGameObjectsWithTag("Enigma");
			foreach (GameObject enigma in enigmas) {
				if(enigma.name.Contains(enigmaPrereq)){
					this.enigma = enigma.GetComponent<EnigmaComponent>();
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
					Utils.enableDisablePlayerControl (true, gameObject.GetHashCode().ToString());
					player.GetComponent<PossessorComponent>().unpossessDisabled = true;
					ghostieComponent.Astar = true;
					ghostieComponent.isTargetLocked = false;
					anim.runtimeAnimatorController = animCutScene;
					indiceEtatCour++;
					//Si on a parcouru tous les états de l'animation et les messages associés on va changer de level
				} else if (indiceEtatCour >= states.Length) {
					indiceMessCour = 0;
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
				} else {
					if ((states [indiceEtatCour] != null) && (anim.GetCurrentAnimatorStateInfo (0).IsName (states [indiceEtatCour].NomEtat))) {
						// The choice goes by animator state name. A state without "Elrias" in its
						// name speaks as the hero.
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
				// Moves 1/40 of the remaining camera gap per frame, so it slows as it nears the
				// target.
				Vector3 move = Camera.main.transform.position+parcours*dist2/40;
				Vector3 cameraPosition = ReboundCameraTravelling.ReboundCamera (move);
				if (cameraPosition.x != move.x) {
					move.x = cameraPosition.x;
					initPositionCam.x = cameraPosition.x;
				}
				if (cameraPosition.y != move.y) {
					move.y = cameraPosition.y;
					initPositionCam.y = cameraPosition.y;
				}
				Camera.main.transform.position = move;

				if (dist < 0.05) {
					// Arrival counts only once player control is taken. Otherwise the approach
					// repeats next frame.
					isInitPosition = Utils.enableDisablePlayerControl (true, gameObject.GetHashCode().ToString());
				}
			}
		}

		void OnTriggerEnter2D(Collider2D other) 
		{
			// Only the "PlayerSprite" tag starts it, isTrigger stops replays after it is saved,
			// and go a restart while it plays.
			if (other.tag == "PlayerSprite"  && !isTrigger && !go) {
				go = true;
				anim = animatorObject.GetComponent<Animator>();
				DisabledPlayer(initPosition);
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
