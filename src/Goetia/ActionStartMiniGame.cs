/*
 * Spawns a mini-game prefab centred on the camera and locks the HUD, scrolling, player movement,
 * unpossessing, objects and portals while it runs. Update polls each frame, and once the mini-game
 * object has been destroyed it restores all of these, triggers the journal enigma and may show an
 * after-action message. A set miniGameOk triggers the sibling enigma. The action is disabled when
 * enigmaDisableAction is already solved, or when objectNameRequired is set and the possessed
 * object's name lacks it.
 */
using UnityEngine;

namespace Goetia
{
	public class ActionStartMiniGame : ActionShowImageComponent
	{
		public	string	namePrefabGame;
		public	bool	endWithCutScene;
		public	bool	miniGameOk;
		public bool		disableActionWhenEnigmaOk;
		public string	enigmaDisableAction;
		public string	objectNameRequired  = string.Empty;
		private GameObject	minigame;
		private bool	gameOn;

		/// <summary>
		/// Declared separately from the base Start, so only the members assigned here are set up
		/// for this type.
		/// </summary>
		void	Start()
		{
			player = GameObject.FindGameObjectWithTag("Player");
			gameSingleton = GameObject.Find("LevelHelper").GetComponent<GameSingleton>();
			messageComponent = gameObject.GetComponent<MessageBoxComponent>();
			portalToEnable = new System.Collections.Generic.List<BoxCollider2D>();
			objectsToEnable = new System.Collections.Generic.List<Collider2D>();
			possessor = player.GetComponent<PossessorComponent>();
			// An enigma already recorded as solved disables the action from the start.
			if (disableActionWhenEnigmaOk && GameSingleton.Instance.GameDataManager.Enigmas.Contains(enigmaDisableAction))
				actionDisabled = true;
		}

		void	Update()
		{
			if (objectNameRequired != string.Empty)
			{
				if (possessor.Possessed != null)
				{
					if (possessor.Possessed.name.Contains(objectNameRequired))
						actionDisabled = false;
					else
						actionDisabled = true;
				}
				else
					actionDisabled = true;
			}
			EnigmaComponent	enigma = GetComponent<EnigmaComponent>();
			if (enigma != null)
			{
				// Triggers the enigma once miniGameOk is set; after that, trigger being true stops
				// any repeat.
				if (!enigma.trigger && miniGameOk)
				{
					enigma.activTrigg();
				}
			}
			if (gameOn)
			{
				// Destruction of the mini-game object is the only end signal checked here.
				if (minigame == null)
				{
					GameSingleton.Instance.disableHUD = false;
					enableDisable(1);
					gameSingleton.disableScrolling = false;
					player.GetComponent<GhostieComponent>().disabled = false;
					possessor.unpossessDisabled = false;
					if (journalEnigma != null)
						journalEnigma.activTrigg();
					if (enigma != null)
					{
						if (enigma.firstActivation && idMessageAfterAction != string.Empty)
							messageComponent.Display(message, idMessageAfterAction);
					}
					if (disableActionWhenEnigmaOk && GameSingleton.Instance.GameDataManager.Enigmas.Contains(enigmaDisableAction))
						actionDisabled = true;
					gameOn = false;
				}
				else
				{
					// The locks are reasserted every frame while the mini-game exists.
					gameSingleton.disableScrolling = true;
					player.GetComponent<GhostieComponent>().disabled = true;
					possessor.unpossessDisabled = true;
				}
			}
		}

		public override void	doIt()
		{
			GetComponent<AudioSource>().clip = (AudioClip)Resources.Load("sounds/" + openSound, typeof(AudioClip));
			GetComponent<AudioSource>().Play();
			enableDisable(0);
			gameSingleton.disableScrolling = true;
			player.GetComponent<GhostieComponent>().disabled = true;
			possessor.unpossessDisabled = true;
			// Loaded from "Prefabs/minigame/" and renamed to the prefab name, dropping Unity's
			// clone suffix.
			minigame = (GameObject)Instantiate(Resources.Load("Prefabs/minigame/" + namePrefabGame));
			minigame.name = namePrefabGame;
			GameSingleton.Instance.disableHUD = true;
			minigame.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, minigame.transform.position.z);
			gameOn = true;
		}
	}
}
