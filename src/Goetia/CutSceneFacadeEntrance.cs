using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Sprites;

namespace Goetia
{
	/// <summary>
	/// Single-message scene. It keeps its own go, isTrigger and manager fields and starts on
	/// trigger entry.
	/// </summary>
	public class CutSceneFacadeEntrance : CutSceneComponent
	{
		public RuntimeAnimatorController animCutScene;
		private bool go, isTrigger;
		private GameDataManager manager;

		void Start()
		{
			manager = GameSingleton.Instance.GameDataManager;
			List<string> cutScenes = manager.CutScenes;
			foreach (string cutScene in cutScenes) {
				if (cutScene.Contains (name)) {
					isTrigger = true;
				}
			}

			if (!isTrigger) {
				states = new CutSceneObject[1];
				// One state holding one message with trigger "END". Once the box closes the index
				// passes the end, and the next frame tears down.
				states [0] = new CutSceneObject ("Text", "END", new string[]{ "00_03_facade_cutScene_entrance" });
				player = GameObject.FindGameObjectWithTag ("Player");
			}
		}

		void Update()
		{
			// Nothing runs until the trigger sets go.
			if (!isTrigger && go) {
				//On met le time scale du l'animator à 0 si le menu est activé
				CheckUiIsOn ();
				//Si on a parcouru tous les états de l'animation et les messages associés on change de level
				if (indiceEtatCour >= states.Length) {
					Vector3 temp = player.transform.position;
					isTrigger = true;
					manager.UpdateCutScene (name);
					Utils.enableDisablePlayerControl (false, gameObject.GetHashCode ().ToString ());
					// Removes the Animator added to the player on trigger entry.
					Destroy (player.GetComponent<Animator> ());
					enableDisable (1);
					stopBlackBar ();			
					player.transform.position = temp;
				} else {
					//Pour chaque etat dans le quel on peut afficher la message box...
					if ((states [indiceEtatCour] != null) && (anim.GetCurrentAnimatorStateInfo (0).IsName (states [indiceEtatCour].NomEtat))) {
						afficheDial ();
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

		void OnTriggerEnter2D(Collider2D other) 
		{
			if (other.tag == "PlayerSprite" && !isTrigger) {
				//On active le script que l'on veut utiliser, on désactive le joueur
				go = true;
				// The Animator lives on the player only for this scene.
				anim = player.AddComponent<Animator> ();
				Utils.enableDisablePlayerControl (true, gameObject.GetHashCode ().ToString ());
				//On envoie au joueur un état de l'animation à effectuer
				anim.runtimeAnimatorController = animCutScene;

				messBox = gameObject.GetComponent<MessageBoxComponent> ();
				portalToEnable = new List<BoxCollider2D> ();
				objectsToEnable = new List<Collider2D> ();

				enableDisable (0);
				startBlackBar ();
			}
		}
	}
}
