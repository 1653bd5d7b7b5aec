/*
 * Runs a one-time cutscene animated on an instantiated priest. It starts once the enigma named by
 * enigmaPrereq has fired or is already in the saved enigma list. The fields are protected so
 * subclasses can read the shared state. The waiting branch spawns the priest, passes it
 * CameraFinAnimPos, locks the ghostie's target and calls enableDisable(0). The following frames
 * assign the controller and follow the states priestTower1 and End. At the end they destroy the
 * priest and the camera's Animator, save the scene name and return control.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Goetia
{
	[RequireComponent(typeof(AudioSource))]
	public class CutSceneTower : CutSceneComponent {
		
		public RuntimeAnimatorController animCutScene;
		public string enigmaPrereq;
		public GameObject priestPrefab;

		public Vector3 CameraFinAnimPos;
	
		protected bool go;
		protected bool isTrigger;
		protected EnigmaComponent enigma;
		protected GameDataManager manager;
		protected bool isInitPosition;
		protected GameObject priest;
		protected Animator animCamera;
		protected bool enigmaOk;
		
		// Use this for initialization
		void Start () {
			
			manager = GameSingleton.Instance.GameDataManager;
			List<string> cutScenes = manager.CutScenes;
			// pour testou si la cutscene n'as pas déjà était vu
			foreach(string cutScene in cutScenes)
			{
				// This is a substring match, so a recorded name containing this object's name,
				// even one saved by another object, marks it as seen.
				if(cutScene.Contains (name))
					isTrigger = true;
			}
			
			indiceEtatCour = -1;
			portalToEnable = new System.Collections.Generic.List<BoxCollider2D>();

			if(!isTrigger)
			{
				states = new CutSceneObject[2];
				states[0] = new CutSceneObject("priestTower1",null,null);
				states[1] = new CutSceneObject("End","END",null);


				player = GameObject.FindGameObjectWithTag("Player");
			}
			
			GameObject[] enigmas = GameObject.FindGameObjectsWithTag("Enigma");
			foreach(GameObject enigma in enigmas)
			{
				if(enigma.name.Contains(enigmaPrereq))
					this.enigma = enigma.GetComponent<EnigmaComponent>();
			}


			// When no enigma object is in the scene, a saved entry for enigmaPrereq lets the scene
			// start without waiting for a trigger.
			if(enigma == null && manager.Enigmas.Contains(enigmaPrereq))
				enigmaOk = true;


		}
		
		// Update is called once per frame
		void Update () {

			if(!isTrigger)		
			{
				if(go)
				{
					
					// être sur que le personnage est arrivé au bon endroit
					if(isInitPosition)
					{
						CheckUiIsOn();
						GhostieComponent ghostie = player.GetComponent<GhostieComponent>();
						
						// initialisation de la cutscene
						if(indiceEtatCour == -1)
						{
							Utils.enableDisablePlayerControl(true, this.gameObject.GetHashCode().ToString());
							player.GetComponent<PossessorComponent>().unpossessDisabled = true;
							ghostie.Astar = true;
							ghostie.isTargetLocked = false;
							
							// The controller goes on the priest's Animator, the one added when the
							// scene started.
							anim = priest.GetComponent<Animator>();
							anim.runtimeAnimatorController = animCutScene ;
							indiceEtatCour ++;					
						}
						// bloc de fin qui suit le dernier état de la ccutscene
						else if(indiceEtatCour >= states.Length)
						{
							indiceMessCour = 0;
							
							isTrigger = true;
							manager.UpdateCutScene(name);
							Utils.enableDisableScrolling(false, this.gameObject.GetHashCode().ToString());
							Destroy(priest);
							Destroy (Camera.main.GetComponent<Animator>());
							enableDisable(1);
			                stopBlackBar();
							Utils.enableDisablePlayerControl(false, this.gameObject.GetHashCode().ToString());
							player.GetComponent<PossessorComponent>().unpossessDisabled = false;
						}
						// detection états de l'animation
						else
						{
							if(states[indiceEtatCour]!=null)	// si l'état d;i;dial courant n'est pas null
							{
			                    // The dialogue shows while layer 0 is in priestTower1. When the
			                    // state does not match, the index advances, so it reaches 2 and
			                    // the end block runs.
			                    if (anim.GetCurrentAnimatorStateInfo(0).IsName(states[indiceEtatCour].NomEtat))
								{
									afficheDial();
									return;
								}
							}
							if(indiceEtatCour < states.Length)
							{
								indiceEtatCour ++;
								indiceMessCour = 0;
							}
						}
					}
					else
					{
						
						// There is no walk-in: the flag is set on the first go frame, and the
						// setup runs on the next.
						isInitPosition = true;
					}
					
				}
				else
				{
					GameObject msgBox = GameObject.FindGameObjectWithTag("MessageBox");
					if(enigma != null){ 
						if(enigma.trigger)
							enigmaOk = true;
					}
					// enigmaOk stays true once set, so only the open message box can hold the
					// start back.
					if(enigmaOk && msgBox == null)
					{
						go = true;
						
						priest = Instantiate (priestPrefab);
						priest.GetComponent<AnimatorTravellingComponent>().cameraEndPosition = this.CameraFinAnimPos;
						anim = priest.AddComponent<Animator>();
						
						GhostieComponent ghostie = player.GetComponent<GhostieComponent>();
						
						ghostie.Astar = false;
						ghostie.isTargetLocked = true;
						// distArret 0 applies for the whole scene; the setup block turns Astar
						// back on and unlocks the target, but leaves this value alone.
						ghostie.distArret = 0;
						
						Utils.enableDisableScrolling(true, this.gameObject.GetHashCode().ToString());
	              		messBox = this.gameObject.GetComponent<MessageBoxComponent>();
						
						portalToEnable = new System.Collections.Generic.List<BoxCollider2D>();
						objectsToEnable = new System.Collections.Generic.List<Collider2D>();
						enableDisable(0);
	                    startBlackBar();
						
						
					}
				}
			}
		}
	}
}
