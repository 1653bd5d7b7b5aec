/*
 * Plays a one-time cutscene whose animation runs on a spawned priest, starting once an enigma is
 * solved. Start finds the enigma object whose name contains enigmaPrereq. If no such object exists
 * but the saved enigma list holds the name, the prerequisite counts as met. When the scene starts,
 * Update instantiates the priest, locks the ghostie's target and takes scrolling. The next frames
 * assign the controller and follow two states. The end block destroys the priest and any Animator
 * on the main camera, records the scene and returns control.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Goetia
{
	[RequireComponent(typeof(AudioSource))]
	public class CutSceneSSTowerComponent : CutSceneComponent {
		
		public RuntimeAnimatorController animCutScene;
		public string enigmaPrereq;
		public GameObject priestPrefab;
	
		public Vector3 CameraFinAnimPos;

		private bool go;
		private bool isTrigger;
		private EnigmaComponent enigma;
		private GameDataManager manager;
		private bool isInitPosition;
		private GameObject priest;
		private Animator animCamera;
		/// <summary>
		/// Latched true when the enigma fires or is found in the saved list; nothing here clears
		/// it.
		/// </summary>
		private bool enigmaOk;
		
		// Use this for initialization
		void Start () {
			
			manager = GameSingleton.Instance.GameDataManager;
			List<string> cutScenes = manager.CutScenes;
			// pour testou si la cutscene n'as pas déjà était vu
			foreach(string cutScene in cutScenes)
			{
				// This is a substring match on recorded names, so one recorded name can mark
				// several objects whose names it contains.
				if(cutScene.Contains (name))
					isTrigger = true;
			}
			
			indiceEtatCour = -1;
			portalToEnable = new System.Collections.Generic.List<BoxCollider2D>();

			if(!isTrigger)
			{
				states = new CutSceneObject[2];
				states[0] = new CutSceneObject("priestSS1",null,null);
				states[1] = new CutSceneObject("End","END",null);


				player = GameObject.FindGameObjectWithTag("Player");
			}
			
			GameObject[] enigmas = GameObject.FindGameObjectsWithTag("Enigma");
			foreach(GameObject enigma in enigmas)
			{
				if(enigma.name.Contains(enigmaPrereq))
					this.enigma = enigma.GetComponent<EnigmaComponent>();
			}


			// When no object matched, the saved enigma list decides instead: if it holds
			// enigmaPrereq, the scene can start without a trigger.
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
							
							// This uses the Animator added to the priest when the scene started,
							// not the player's Animator.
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
			                    // The priestSS1 state holds the dialogue while it is active. After
			                    // it, the index passes End and then reaches 2, which runs the end
			                    // block.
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
						// There is no walk-in here. The flag is set on the first go frame, and the
						// setup runs on the next frame.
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
					if(enigmaOk && msgBox == null)
					{
						go = true;

						priest = Instantiate (priestPrefab);
						// The camera end position is given to the priest's
						// AnimatorTravellingComponent before the Animator is added.
						priest.GetComponent<AnimatorTravellingComponent>().cameraEndPosition = this.CameraFinAnimPos;
						anim = priest.AddComponent<Animator>();

						GhostieComponent ghostie = player.GetComponent<GhostieComponent>();

						// Astar off, a locked target and a stop distance of 0 are set for the
						// scene. The setup block later turns Astar back on and unlocks the target.
						ghostie.Astar = false;
						ghostie.isTargetLocked = true;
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
