/*
 * Plays a scripted cutscene as a list of animator states, each with optional messages. The base
 * class holds the state index, the message index and the message-box flag, and a subclass polls
 * them every frame. Update compares the animator's current state with states[indiceEtatCour].
 * While they match, afficheDial shows that state's messages one at a time, and after the last box
 * closes it sets the state's trigger bool so the animator moves on. When the animator leaves the
 * state the index advances; past the last state the subclass returns player control, saves the
 * cutscene name and calls stopBlackBar, which runs finalizeCutscene.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Sprites;

namespace Goetia
{
	public class CutSceneComponent : MonoBehaviour
	{
		//Objet représentant l'ensemble des étapes d'une cutscene
		public CutSceneObject[] states;
		/// <summary>
		/// When set, finalizeCutscene calls its activTrigg as the cutscene ends.
		/// </summary>
		public EnigmaComponent journalEnigma;
		public bool unlockAchievement;
		/// <summary>
		/// Sent to the achievement publisher at the end, but only when unlockAchievement is true.
		/// </summary>
		public Achievement achievementUnlocked;
		public bool dontSave=false;

		/// <summary>
		/// Static, so every cutscene instance shares it: startBlackBar sets it, and
		/// finalizeCutscene and Reset clear it.
		/// </summary>
		protected static bool inCutscene = false;
		public static bool InCutscene
		{
			get {
				return inCutscene;
			}
		}
		

		//Objet Dialog de la mesage box
		protected bool boxOn;

		//Indices des états d'animations et des messages à afficher
		protected int indiceEtatCour;
		/// <summary>
		/// Counts the messages already shown in the current state; it goes back to 0 whenever
		/// indiceEtatCour advances.
		/// </summary>
		protected int indiceMessCour;

		//MessageBox
		protected MessageBoxComponent messBox;

		//Player 
		protected GameObject player;

		//Animator pour animer le joueur
		protected Animator anim;

		//Portions d'elements affectes par la cutscene (à désactiver lors du lancement de la cutscene)
		protected List<BoxCollider2D> portalToEnable;
		protected List<Collider2D> objectsToEnable;

		//method call if we wants to launch a messagebox at any point in the cutscene
		protected void afficheDial(Vector3? speakerPos, string speakerTag, int speakerEmotion)
		{
			// A state with no messages either ends at once (trigger "END" advances the index) or
			// only has its trigger bool set.
			if (states[indiceEtatCour].Messages != null) {
				GameObject myBox = GameObject.FindGameObjectWithTag("MessageBox");
				// A message opens only when no object tagged MessageBox exists and none is
				// pending. Example with two messages: the first call shows message 0 (index 1), a
				// call after that box closes clears boxOn, the next shows message 1 (index 2), and
				// the close after that reaches Length.
				if (myBox == null && !boxOn && indiceMessCour < states[indiceEtatCour].Messages.Length) {  
					// The literal "TUTO" shows the tutorial box on this GameObject instead of a
					// text message.
					if (states[indiceEtatCour].Messages[indiceMessCour].Equals("TUTO")) {
						GetComponent<tutoBoxComponent>().Display();
					} else  {
						messBox.Display(String.Empty, states[indiceEtatCour].Messages[indiceMessCour], speakerPos, speakerTag,speakerEmotion, true);
					}
					boxOn = true;
					indiceMessCour++;
				} else if (myBox == null && boxOn) {
					boxOn = false;
					// After the last message closes, a trigger other than "END" is set on the
					// animator so it leaves the state, and Update then advances on the mismatch;
					// "END" advances the index here instead.
					if (indiceMessCour == states[indiceEtatCour].Messages.Length) {
						if (states[indiceEtatCour].TriggerName != "END") {
							anim.SetBool (states [indiceEtatCour].TriggerName, true);
						} else {
							indiceMessCour = 0;
							indiceEtatCour++;
						}
					}
				}
			} else if (states[indiceEtatCour].TriggerName == "END") {
				indiceMessCour = 0;
				indiceEtatCour++;
			} else if (states[indiceEtatCour].TriggerName != null)
				anim.SetBool(states[indiceEtatCour].TriggerName, true);
		}

		//same as above, with the default emotion 0
		protected void afficheDial(Vector3? speakerPos, string speakerTag)
		{
			afficheDial(speakerPos, speakerTag, 0);
		}

		//call to launch a message during the cutscene
		protected void afficheDial(Vector3? speakerPos)
		{
			// Same flow as the three-argument overload, but the speaker tag is fixed to "Player"
			// with emotion 0, and a state with no messages advances only when its trigger is
			// "END".
			if (states[indiceEtatCour].Messages != null) {
				GameObject myBox = GameObject.FindGameObjectWithTag("MessageBox");
				if (myBox == null && !boxOn && indiceMessCour < states[indiceEtatCour].Messages.Length) {  
					if (states[indiceEtatCour].Messages[indiceMessCour].Equals("TUTO")) {
						GetComponent<tutoBoxComponent>().Display();
					} else {
						messBox.Display(String.Empty, states[indiceEtatCour].Messages[indiceMessCour], speakerPos, "Player", 0, true);
					}
					boxOn = true;
					indiceMessCour++;
				} else if (myBox == null && boxOn) {
					boxOn = false;
					if (indiceMessCour == states[indiceEtatCour].Messages.Length) {
						if (states[indiceEtatCour].TriggerName != "END") {
							anim.SetBool (states [indiceEtatCour].TriggerName, true);
						} else {
							indiceMessCour = 0;
							indiceEtatCour++;
						}
					}
				}
			} else if (states[indiceEtatCour].TriggerName == "END") {
				indiceMessCour = 0;
				indiceEtatCour++;
			}
		}

		//disables the concerned actor and portal while the cutscene is playing
		protected bool enableDisable(int mode)
		{
			// Both calls use this object's hash code string as the key, so the mode 0 and mode 1
			// calls made by one cutscene share it. The result is true only when both calls return
			// true.
			bool objectsChanged = Utils.enableDisableObject(mode, gameObject.GetHashCode().ToString());
			bool portalsChanged = Utils.enableDisablePortal(mode, gameObject.GetHashCode().ToString());
			return objectsChanged && portalsChanged;
		}

		//calls the method about dialog with the player as a default speaker
		protected void afficheDial()
		{
			// Uses the player's current position and tag as the speaker.
			afficheDial(player.transform.position, player.tag, 0);
		}

		//starts cutscene graphical aesthetics effects
		protected void startBlackBar()
		{
			// Both bars are looked up by name on each call, so objects named blackDown and blackUp
			// with Animators must exist in the scene.
			GameObject.Find("blackDown").GetComponent<Animator>().SetBool("goIn", true);
			GameObject.Find("blackUp").GetComponent<Animator>().SetBool("goIn", true);
			inCutscene = true;
		}

		//finalize cutscene if the cutscene component has additional behaviours
		protected void finalizeCutscene()
		{
			if (journalEnigma != null) {
				journalEnigma.activTrigg();
			}
			if(unlockAchievement){
				PublishWrapperFactory.Instance.UnlockAchievement(achievementUnlocked);
			}
			inCutscene = false;
		}

		/// <summary>
		/// Clears the shared flag without running the enigma or achievement steps of
		/// finalizeCutscene.
		/// </summary>
		public static void Reset(){
			inCutscene = false;
		}

		protected void stopBlackBar()
		{
			// Lowers the bars and then finalizes, so every end that goes through here clears
			// inCutscene.
			GameObject.Find("blackDown").GetComponent<Animator>().SetBool("goIn", false);
			GameObject.Find("blackUp").GetComponent<Animator>().SetBool("goIn", false);
			finalizeCutscene();
		}

		protected void CheckUiIsOn()
		{
			// Speed 0 freezes the animator while the UI is open, and 1 resumes it; subclasses call
			// this every frame.
			if (GameSingleton.Instance.UiIsOn()) {
				anim.speed = 0;
			} else {
				anim.speed = 1;
			}
		}

		/// <summary>
		/// Pins the player's movement target to initPosition, with path-finding off and a stop
		/// distance of 0.
		/// </summary>
		protected void DisabledPlayer(Vector3 initPosition)
		{
			GhostieComponent ghostieComponent = player.GetComponent<GhostieComponent>();
			ghostieComponent.Astar = false;
			ghostieComponent.isTargetLocked = true;
			ghostieComponent.Target = initPosition;
			ghostieComponent.distArret = 0;
		}
	}

    public class CutSceneDepComponent : CutSceneComponent
    {
		/// <summary>
		/// Assigned to the Animator that Start adds to the player.
		/// </summary>
		public RuntimeAnimatorController animCutScene;
		/// <summary>
		/// Becomes true when the name is found among the saved cutscenes or when playback finishes;
		/// Start and Update do nothing while it is true.
		/// </summary>
		private bool isTrigger;
		private GameDataManager manager;

		void Start()
		{
			manager = GameSingleton.Instance.GameDataManager;
			List<string> cutScenes = manager.CutScenes;
			// A substring match counts, so any saved name that contains this object's name also
			// marks the cutscene as played.
			foreach (string cutScene in cutScenes) {
				if (cutScene.Contains (name)) {
					isTrigger = true;
				}
			}
			if (!isTrigger) {
				// Each entry holds an animator state name, the trigger to set after its messages,
				// and the messages. State 10 uses "END", so closing its last message advances the
				// index directly.
				states = new CutSceneObject[11];
				states [0] = new CutSceneObject ("Waiting", null, null);		
				states [1] = new CutSceneObject ("intr1", null, null);
				states [2] = new CutSceneObject ("text1", "okText1", new string[]{ "00_01_depart_intro1" });
				states [3] = new CutSceneObject ("intr2", null, null);
				states [4] = new CutSceneObject ("text2", "okText2", new string[]{ "00_01_depart_intro2" });
				states [5] = new CutSceneObject ("intr3", null, null);
				states [6] = new CutSceneObject ("text3", "okText3", new string[]{ "00_01_depart_intro3","00_01_depart_intro4" });
				states [7] = new CutSceneObject ("intr4", null, null);
				states [8] = new CutSceneObject ("text4", "okText4", new string[]{ "00_01_depart_intro5","00_01_depart_intro6", "00_01_depart_intro7" });
				states [9] = new CutSceneObject ("intr5", null, null);
				states [10] = new CutSceneObject ("text5", "END", new string[]{ "00_01_depart_intro8" });

				player = GameObject.FindGameObjectWithTag ("Player");
				// Places the player at the fixed start point (-4, -4) and keeps its z.
				player.transform.position = new Vector3 (-4, -4, player.transform.position.z);
			
				// The cutscene controller drives this added Animator, and Update destroys it at
				// the end.
				anim = player.AddComponent<Animator> ();
				Utils.enableDisablePlayerControl(true, gameObject.GetHashCode ().ToString ());
				player.GetComponent<GhostieComponent>().disableWandering = true;
			
				anim.runtimeAnimatorController = animCutScene;

				messBox = gameObject.GetComponent<MessageBoxComponent> ();
				portalToEnable = new List<BoxCollider2D>();
				objectsToEnable = new List<Collider2D>();

				// Mode 0 here; Update calls mode 1 when the cutscene ends.
				enableDisable(0);
				startBlackBar ();
			}
		}

		void Update()
		{
			if (!isTrigger) {
				//On met le time scale du l'animator à 0 si le menu est activé
				CheckUiIsOn ();

				//Si on a parcouru tous les états de l'animation et les messages associés on va changer de level
				if (indiceEtatCour >= states.Length) {
					// The position is read before teardown and written back after it, so the
					// player stays where the animation left it.
					Vector3 playerPosition = player.transform.position;
					isTrigger = true;
					// Saved so that a later Start finds the name and skips the cutscene.
					manager.UpdateCutScene (name);
					Utils.enableDisablePlayerControl (false, gameObject.GetHashCode ().ToString ());
					player.GetComponent<GhostieComponent> ().disableWandering = false;
					Destroy (player.GetComponent<Animator> ());
					enableDisable (1);
					stopBlackBar ();				
					player.transform.position = playerPosition;
				} else {
					//Pour chaque etat dans le quel on peut afficher la message box...
					if ((states [indiceEtatCour] != null) && (anim.GetCurrentAnimatorStateInfo (0).IsName (states [indiceEtatCour].NomEtat))) {
						afficheDial ();
					
						// During intr2, the crossing sprite moves to the Background layer when x >
						// -0.6 and to Character when x < -3.4; between those values the last
						// setting is kept.
						if (anim.GetCurrentAnimatorStateInfo(0).IsName("intr2")) {
							GameObject terrainPlus = GameObject.Find("00_01_depart_z5_cross");
							if (player.transform.position.x > -0.6) {
								terrainPlus.GetComponent<SpriteRenderer>().sortingLayerName = "Background";
								terrainPlus.GetComponent<SpriteRenderer>().sortingOrder = 7;
							} else {
								if (player.transform.position.x < -3.4) {
									terrainPlus.GetComponent<SpriteRenderer>().sortingLayerName = "Character";
									terrainPlus.GetComponent<SpriteRenderer>().sortingOrder = 7;
								}
							}
						} else {	
							// During intr4, the crossing (order 7) and the background (order 6)
							// switch layers together, but only beyond both an x and a y threshold.
							if (anim.GetCurrentAnimatorStateInfo(0).IsName("intr4")) {
								GameObject terrainPlus = GameObject.Find("00_01_depart_z5_cross");
								GameObject terrain = GameObject.Find("background");
								if (player.transform.position.x < -4f) {
									if (player.transform.position.y < -0.7) {
										terrainPlus.GetComponent<SpriteRenderer>().sortingLayerName = "Character";
										terrainPlus.GetComponent<SpriteRenderer>().sortingOrder = 7;
										terrain.GetComponent<SpriteRenderer>().sortingLayerName = "Character";
										terrain.GetComponent<SpriteRenderer>().sortingOrder = 6;
									}
								} else if (player.transform.position.x > -3.2) {
									if (player.transform.position.y > 0.4) {
										terrainPlus.GetComponent<SpriteRenderer>().sortingLayerName = "Background";
										terrainPlus.GetComponent<SpriteRenderer>().sortingOrder = 7;
										terrain.GetComponent<SpriteRenderer>().sortingLayerName = "Background";
										terrain.GetComponent<SpriteRenderer>().sortingOrder = 6;
									}
								}
							} 
						} 
					} else {
						//Si l'animator est arrivé à la fin d'une étape de l'animation on passe à l'étape suivante et on remet l'indice des messages à zéro
						if (indiceEtatCour < states.Length) {
							// Reached when the animator has left the expected state, so the next
							// state is checked from its first message.
							indiceEtatCour++;
							indiceMessCour = 0;
						}
					}
				}
			}
		}
	}
}
