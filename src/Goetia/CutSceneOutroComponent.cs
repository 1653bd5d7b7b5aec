/*
 * Plays a one-time outro cutscene on the player after an enigma fires, then records it so later
 * loads skip it. Start decides whether the scene was already seen and builds seven states that
 * pair animator state names with message keys. Update then runs three phases. First it waits for
 * the enigma, with no message box open and nothing possessed. Next it waits for the player to
 * reach initPosition. Last it steps through the states. The end block gives back control,
 * scrolling and possession and removes the components added at the start.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Goetia {
	[RequireComponent(typeof(AudioSource))]
	public class CutSceneOutroComponent : CutSceneComponent {

	public RuntimeAnimatorController animCutScene;
	public Vector3 initPosition;
	public string enigmaPrereq;
	public SkeletonAnimation[] spines;
	
	/// <summary>
	/// Latched once the start conditions are met; Update never goes back to the waiting branch
	/// after that.
	/// </summary>
	private bool go;
	private bool isTrigger;
	private EnigmaComponent enigma;
	private GameDataManager manager;
	private bool isInitPosition;
	/// <summary>
	/// Ensures RemovePossessor is asked only once. The start branch runs only on a later frame
	/// where Possessed is null.
	/// </summary>
	private bool goUnposses;

	// Use this for initialization	
	void Start () {
		manager = GameSingleton.Instance.GameDataManager;
		List<string> cutScenes = manager.CutScenes;
		foreach(string cutScene in cutScenes)
		{
			// This is a substring match, so a recorded name such as "OutroB" also marks an object
			// named "Outro" as seen.
			if(cutScene.Contains (name))
				isTrigger = true;
		}

		// -1 means not yet set up. The first frame in position assigns the controller and moves
		// the index to 0.
		indiceEtatCour = -1;
		portalToEnable = new System.Collections.Generic.List<BoxCollider2D>();
		
		if(!isTrigger)
		{
			states = new CutSceneObject[7];
			states[0] = new CutSceneObject("text1","okText1",new string[]{"01_11_NEXUS_outro1"});	// engima trigger
			states[1] = new CutSceneObject("outro1",null,null);	// anim  Bravo
			states[2] = new CutSceneObject("text2","okText2",new string[]{"01_11_NEXUS_outro2"});
			states[3] = new CutSceneObject("outro2",null,null);	// anim Go NEXUS
			states[4] = new CutSceneObject("text3","okText3",new string[]{"01_11_NEXUS_outro3"});
			states[5] = new CutSceneObject("sound",null,null);	// bruit final
			states[6] = new CutSceneObject("text4","END",new string[]{"01_11_NEXUS_outro4"});

			player = GameObject.FindGameObjectWithTag("Player");
		}
		
		GameObject[] enigmas = GameObject.FindGameObjectsWithTag("Enigma");
		foreach(GameObject enigma in enigmas)
		{
		    // If several enigma objects match, the last one found is kept.
		    if(enigma.name.Contains(enigmaPrereq))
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

						anim = player.GetComponent<Animator>();
						anim.runtimeAnimatorController = animCutScene ;
						indiceEtatCour ++;
					}
					// bloc de fin qui suit le dernier état de la ccutscene
					else if(indiceEtatCour >= states.Length)
					{
						// Reached after the last state. With seven states the index runs -1, 0 …
						// 6, then reaches 7, which equals states.Length, so this block runs once
						// and sets isTrigger.
						indiceMessCour = 0;

						// The position is read before the Animator and MultipleSpineManager are
						// destroyed and written back afterwards, so the player stays where the
						// animation left it.
						Vector3 posPlayer = player.transform.position;
						
						isTrigger = true;
						manager.UpdateCutScene(name);
						Utils.enableDisableScrolling(false, this.gameObject.GetHashCode().ToString());
						Destroy(player.GetComponent<Animator>());
						enableDisable(1);
		                stopBlackBar();
						Destroy(player.GetComponent<MultipleSpineManager>());
						player.transform.position = posPlayer;
						Utils.enableDisablePlayerControl(false, this.gameObject.GetHashCode().ToString());
						player.GetComponent<PossessorComponent>().unpossessDisabled = false;
					}
					// detection états de l'animation
					else
					{
						if(states[indiceEtatCour]!=null)	// si l'état d;i;dial courant n'est pas null
						{
		                    // While layer 0 is in the state named by the current entry, the
		                    // dialogue is shown and the frame ends here. On any other frame the
		                    // index moves on and the message index restarts at 0.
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
					// The setup waits until the player is within 0.05 units of initPosition, the
					// point passed to DisabledPlayer when the scene started.
					if(dist < 0.05){
						isInitPosition = true;
					}
				}

			}
			else
			{
				enigma.activTrigg();
				GameObject msgBox = GameObject.FindGameObjectWithTag("MessageBox");
				if(enigma.trigger && msgBox == null )
				{
					if(player.GetComponent<PossessorComponent>().Possessed != null)
					{
						if(!goUnposses)
						{
							goUnposses = true;
							player.GetComponent<PossessorComponent>().Possessed.RemovePossessor();
						}
					}
					else
					{
					go = true;
					anim = player.AddComponent<Animator>();
					MultipleSpineManager multipleSpineManager = player.AddComponent<MultipleSpineManager>();
					multipleSpineManager.Spines = spines;

					DisabledPlayer(initPosition);

					// Each Utils toggle is keyed by this GameObject's hash code, and the end block
					// passes the same key to undo it.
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
}
