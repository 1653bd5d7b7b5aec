/*
 * Plays a one-time cutscene on the object the player possesses, after an enigma fires. That object
 * is detached from its parent, given an Animator and turned toward initRotation while the player
 * moves to initPosition. The enigma is matched by exact name here, while the scene's own name is
 * still matched by substring against recorded cutscenes. Once the distance and the angle are both
 * within tolerance, the cutscene controller runs. At the end the possessed object's Animator is
 * removed and its rotation is set to a fixed z angle. The player is moved to where that object
 * stopped, control returns, and enigmaToTrigg is activated if one is set.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Goetia
{
	[RequireComponent(typeof(AudioSource))]
	public class CutSceneSawComponent : CutSceneComponent {     

		public RuntimeAnimatorController animCutScene;
		public Vector3 initPosition;
		public Vector3 initRotation;
		public string enigmaPrereq;
		public EnigmaComponent enigmaToTrigg;
	
		private bool go;
		private bool isTrigger;
		private EnigmaComponent enigma;
		private GameDataManager manager;
		private bool isInitPosition;
		private GameObject saw;
		/// <summary>
		/// Target rotation, built from initRotation as Euler angles when the scene starts.
		/// </summary>
		private Quaternion angle;
		private float speed = 0.005f;
		/// <summary>
		/// Time.time at which turning began; the Slerp factor grows from this value.
		/// </summary>
		private float turnStart;

		
		// Use this for initialization
		void Start () {
			
			manager = GameSingleton.Instance.GameDataManager;
			List<string> cutScenes = manager.CutScenes;
			// pour testou si la cutscene n'as pas déjà était vu
			foreach(string cutScene in cutScenes)
			{
				if(cutScene.Contains (name))
					isTrigger = true;
			}
			
			indiceEtatCour = -1;
			portalToEnable = new System.Collections.Generic.List<BoxCollider2D>();

			if(!isTrigger)
			{
				states = new CutSceneObject[2];
				states[0] = new CutSceneObject("saw",null,null);
				states[1] = new CutSceneObject("End","END",null);


				player = GameObject.FindGameObjectWithTag("Player");
			}
		
			GameObject[] enigmas = GameObject.FindGameObjectsWithTag("Enigma");
			foreach(GameObject enigma in enigmas)
			{
				if(enigma.name == enigmaPrereq)
					this.enigma = enigma.GetComponent<EnigmaComponent>();
			}

			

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

							// This is the Animator added to the possessed object when the scene
							// started. It receives the controller only now, after the turn and the
							// walk are done.
							anim = player.GetComponent<PossessorComponent>().Possessed.gameObject.GetComponent<Animator>();
							anim.runtimeAnimatorController = animCutScene ;
							indiceEtatCour ++;					
						}
						// bloc de fin qui suit le dernier état de la ccutscene
						else if(indiceEtatCour >= states.Length)
						{
							indiceMessCour = 0;

							// anim sits on the possessed object, so this reads where that object
							// ended. The player is placed there after the Animator is destroyed.
							Vector3 posPlayer = anim.transform.position;
							Quaternion rotate = new Quaternion();

							isTrigger = true;
							manager.UpdateCutScene(name);
							Destroy(player.GetComponent<PossessorComponent>().Possessed.gameObject.GetComponent<Animator>());
							rotate.eulerAngles = new Vector3(0,0,7.2156f);
							player.GetComponent<PossessorComponent>().Possessed.transform.rotation = rotate;
							enableDisable(1);
							stopBlackBar();
							player.transform.position = posPlayer;
							Utils.enableDisableScrolling(false, this.gameObject.GetHashCode().ToString());
							Utils.enableDisablePlayerControl(false, this.gameObject.GetHashCode().ToString());
							if(enigmaToTrigg != null){
								enigmaToTrigg.activTrigg();
							}
							player.GetComponent<PossessorComponent>().unpossessDisabled = false;
						}
						// detection états de l'animation
						else
						{
							
							if(states[indiceEtatCour]!=null)	// si l'état d;i;dial courant n'est pas null
							{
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
						Vector3 distance = initPosition - player.transform.position;
						float dist = 0;
						dist = distance.magnitude;


						// Degrees still left to turn. Turning stops below 1 degree while readiness
						// needs less than 2, so a turn that ends at, say, 1.5 degrees still counts
						// as ready. For example, 2 seconds after turnStart the factor is 0.01, so
						// that frame covers 1% of the remaining angle.
						float angleLeft = Quaternion.Angle(saw.transform.rotation, angle);
						if(angleLeft >= 1) {
							// fixedAngle keeps the 2D physics body from rotating while Slerp
							// drives the rotation.
							saw.GetComponent<Rigidbody2D>().fixedAngle = true;
							// t is 0.005 per second since the turn started, so the object turns
							// smoothly whenever the scene plays.
							saw.transform.rotation = Quaternion.Slerp(saw.transform.rotation, angle, (Time.time - turnStart) * speed);
						}

						if(dist < 0.05 && angleLeft < 2){
							isInitPosition = true;
						}
					}

				}
				else
				{
					GameObject msgBox = GameObject.FindGameObjectWithTag("MessageBox");
					if(enigma.trigger && msgBox == null)
					{
						go = true;
						anim = player.GetComponent<PossessorComponent>().Possessed.gameObject.AddComponent<Animator>(); 
						// Detaching frees the object's transform from its former parent while it
						// is moved and turned.
						player.GetComponent<PossessorComponent>().Possessed.transform.parent = null;
						DisabledPlayer(initPosition);
						
						Utils.enableDisableScrolling(true, this.gameObject.GetHashCode().ToString());
						player.GetComponent<PossessorComponent>().unpossessDisabled = true;

              			messBox = this.gameObject.GetComponent<MessageBoxComponent>();
						
						portalToEnable = new System.Collections.Generic.List<BoxCollider2D>();
						objectsToEnable = new System.Collections.Generic.List<Collider2D>();
						enableDisable(0);

						//Rotation
						angle = new Quaternion();
						angle.eulerAngles = initRotation;
						turnStart = Time.time;
						// saw is read by the positioning branch from the next frame on, so it is
						// set here, in the same frame as go.
						saw = player.GetComponent<PossessorComponent>().Possessed.gameObject;

						startBlackBar();
					}
				}
			}
		}
	}
}
