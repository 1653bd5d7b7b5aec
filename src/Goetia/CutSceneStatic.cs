/*
 * Shows a one-time text cutscene while the player's sprite stays in this object's trigger
 * collider. Start, Update and Trigger are virtual so subclasses can override them. Start treats
 * the scene as done if a recorded name contains this object's name or the saved enigmas hold
 * EnigmaDisableCutscene, and in that case disables the collider. Trigger takes player control,
 * gets or adds the player's Animator and assigns the cutscene controller. Update shows the texts
 * while the animator is in the state named Text. After that single state it plays optional music,
 * saves unless dontSave is set and restores the player.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Goetia
{
	public class CutSceneStatic : CutSceneComponent {
		
		public RuntimeAnimatorController animCutScene;

		public string[] texts;
		public string musicToPlay;
		public string EnigmaDisableCutscene;
		public string enableEngima;

		public bool fixMessageBoxPosition;
		public Vector3 messageBoxPosition;
	
		protected bool go;
		protected bool isTrigger;
		protected GameDataManager manager;
		
		// Use this for initialization
		public virtual void Start () {
			
			manager = GameSingleton.Instance.GameDataManager;
			List<string> cutScenes = manager.CutScenes;
			// pour testou si la cutscene n'as pas déjà était vu
			foreach(string cutScene in cutScenes)
			{
				if(cutScene.Contains (name))
					isTrigger = true;
			}
			
			// A solved EnigmaDisableCutscene suppresses the scene even if it was never shown.
			if(EnigmaDisableCutscene != string.Empty && manager.Enigmas.Contains(EnigmaDisableCutscene))
			{
				isTrigger = true;
			}

			if(!isTrigger)
			{
				// Single state: the dialogue runs while the animator is in Text and draws its
				// messages from the texts array.
				states = new CutSceneObject[1];
				states[0] = new CutSceneObject("Text","END",texts);

				player = GameObject.FindGameObjectWithTag("Player");
			}
			else
			{
				if(GetComponent<Collider2D>())
					GetComponent<Collider2D>().enabled = false;
			}
			
		}
		
		// Update is called once per frame
		public virtual void Update () {

			if(!isTrigger)
			{
				// This is rechecked every frame until the scene starts, so it does not start once any
				// recorded name contains this object's name, including one recorded by another
				// object; once started, it plays to its end.
				List<string> cutScenes = manager.CutScenes;
				
				foreach(string cutScene in cutScenes)
				{
					if(!go && cutScene.Contains (name))
						isTrigger = true;
				}

				if(go)
				{
					AnimatorStateInfo currentState;

					currentState = anim.GetCurrentAnimatorStateInfo(0);
					
					// bloc de fin qui suit le dernier état de la ccutscene
					if(indiceEtatCour >= states.Length)
					{
						CheckUiIsOn();

						if(musicToPlay != string.Empty)
							GameObject.Find("SoundManager").GetComponent<MusicSingleton>().playEventMusic(musicToPlay);
						Vector3 posPlayer = player.transform.position;
						isTrigger = true;
						// The collider is switched off as well as isTrigger being set, so
						// OnTriggerStay2D no longer fires Trigger.
						GetComponent<Collider2D>().enabled = false;
						
						if(!dontSave)
							manager.UpdateCutScene(name);
						
						Utils.enableDisablePlayerControl(false, this.gameObject.GetHashCode().ToString());
						player.GetComponent<PossessorComponent>().unpossessDisabled = false;
						
						// Whatever Animator Trigger found or added is destroyed, which includes
						// one the player already had.
						Destroy(player.GetComponent<Animator>());
						enableDisable(1);
						
						player.GetComponent<GhostieComponent>().resetTarget();
						player.GetComponent<GhostieComponent>().isTargetLocked = false;
						finalizeCutscene();

						// The position read before the teardown calls is written back after them.
						player.transform.position = posPlayer;
						// Legacy path: the enigma is recorded through the GameSingleton on the
						// object named LevelHelper, and only when both are found.
						if(enableEngima != null && enableEngima != string.Empty)
						{
							Debug.LogWarning("Deprecated attribute, use CutSceneComponent.JournalEnigma");

							GameObject levelHelperObject = GameObject.Find("LevelHelper");
							if(levelHelperObject != null)
							{
								GameSingleton levelHelper = levelHelperObject.GetComponent<GameSingleton>();
								if(levelHelper != null)
								{
									levelHelper.GameDataManager.UpdateEnigma(enableEngima);
								}
							}
						}
					}
					// detection états de l'animation
					else if(states[indiceEtatCour]!=null && currentState.IsName(states[indiceEtatCour].NomEtat))	// si l'état d;i;dial courant n'est pas null 
					{

		                // This branch does not return. The else-if chain still keeps the index in
		                // place while the animator stays in the named state.
		                if (fixMessageBoxPosition)
		                    afficheDial(messageBoxPosition);
		                else
		                    afficheDial();
					}
					else if(indiceEtatCour < states.Length)
					{
						indiceEtatCour ++;
						indiceMessCour = 0;
					}
				}
			}
		}
		
		void OnTriggerStay2D(Collider2D other) {
			if(other.tag == "PlayerSprite" && !isTrigger)
			{
				Trigger();
			}
		}
		
		protected virtual void Trigger()
		{
			if(go)
				return;
			// The return value says whether control was taken. If it is false, go stays false and
			// the next OnTriggerStay2D frame tries again.
			go = Utils.enableDisablePlayerControl(true, this.gameObject.GetHashCode().ToString());

			
			if(go)
			{
				if(anim == null)
				{
					anim = player.GetComponent<Animator>();
					if(anim == null)
					{
						anim = player.AddComponent<Animator>();
					}
				}
					
				if(anim == null)
				{
					Debug.LogError("Missing animator");
					return;
				}

				// The index starts at 0 directly; there is no -1 setup phase here.
				indiceEtatCour = 0;
				
				portalToEnable = new System.Collections.Generic.List<BoxCollider2D>();
				objectsToEnable = new System.Collections.Generic.List<Collider2D>();
				enableDisable(0);

				player.GetComponent<PossessorComponent>().unpossessDisabled = true;
				
				anim.runtimeAnimatorController = animCutScene ;
				messBox = this.gameObject.GetComponent<MessageBoxComponent>();
			}
		}
	}
}
