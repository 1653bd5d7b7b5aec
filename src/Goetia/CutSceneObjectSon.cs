/*
 * Plays a cutscene when the player starts possessing the object named objectSonName, before its
 * possession animation ends. Update first steps through the states set up by the base class and
 * then checks the start condition, so the sequence begins the frame after detection. At the end it
 * plays optional event music and records the cutscene. It also returns control, removes the added
 * Animator and enables TeleportPlayerWhenPosses on the possessed object.
 */
using System.Collections.Generic;
using UnityEngine;
using Goetia;
using UnityEngine.SceneManagement;

namespace Goetia
{
public class CutSceneObjectSon : CutSceneStatic
{
	public string objectSonName;
	
	private PosessibleComponent objectSonPossessible;
	
	public override void Start()
	{
		base.Start();

		player = GameObject.FindGameObjectWithTag("Player");
	}
	
	/// <summary>
	/// base.Update is not called, so this replaces the inherited per-frame logic.
	/// </summary>
	public override void Update()
	{
		if (!isTrigger && go) {
			CheckUiIsOn();
			// The teardown runs once the index passes the last state, after that state has gone
			// through the Animator check.
			if (indiceEtatCour >= states.Length)
			{
				if (musicToPlay != string.Empty) {
					
					GameObject.Find ("SoundManager").GetComponent<MusicSingleton> ().playEventMusic(musicToPlay);
				}
                // The position is read before the teardown and written back after it.
                Vector3 position = player.transform.position;
                isTrigger = true;

                manager.UpdateCutScene(this.name);

                Utils.enableDisablePlayerControl(false, gameObject.GetHashCode().ToString());
                player.GetComponent<PossessorComponent>().unpossessDisabled = false;
                Destroy(player.GetComponent<Animator>());
                enableDisable(1);
                stopBlackBar();

                player.transform.position = position;
                objectSonPossessible.gameObject.GetComponent<TeleportPlayerWhenPosses>().enabled = true;
			}
			else if (states[indiceEtatCour] != null && anim.GetCurrentAnimatorStateInfo(0).IsName(states[indiceEtatCour].NomEtat))
			{
				afficheDial();
			}
			else if (indiceEtatCour < states.Length)
			{
				indiceEtatCour++;
				indiceMessCour = 0;
			}
		}		
		
		// Nothing here clears go, so this start block fires at most once.
		if (!go && player.GetComponent<PossessorComponent>().Possessed != null && player.GetComponent<PossessorComponent>().Possessed.name == objectSonName && !player.GetComponent<PossessorComponent>().Possessed.finAnimPossess)
		{
			objectSonPossessible = player.GetComponent<PossessorComponent>().Possessed;
			go = true;
			anim = player.AddComponent<Animator>(); 
			Utils.enableDisablePlayerControl(true, gameObject.GetHashCode().ToString());
			player.GetComponent<PossessorComponent>().unpossessDisabled = true;
			anim.runtimeAnimatorController = animCutScene; 
			messBox = gameObject.GetComponent<MessageBoxComponent>();
			
			portalToEnable = new List<BoxCollider2D>();
			objectsToEnable = new List<Collider2D>();
			enableDisable(0);
			startBlackBar();
		}		
	}
}
}
