/*
 * Plays a short cutscene the first time the player's sprite enters this trigger while possessing
 * something. Entry gives the player an Animator, locks scrolling and calls enableDisable(0).
 * Update first glides the camera toward initPositionCam until the player is near initPosition. It
 * then steps through the states as the Animator enters and leaves each one. The last state waits
 * for the possession to end, shows its dialogue, records the cutscene and undoes the locks.
 */
using Goetia;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Goetia
{
public class CutSceneHall2Component : CutSceneComponent
{
	public RuntimeAnimatorController animCutScene;

	public Vector3 initPosition;
	public Vector3 initPositionCam;

	public string cutScenePrereq;

	private bool go;
	private bool isTrigger;
	private GameDataManager manager;
    private bool isInitPosition = false;

	private void Start()
	{
		manager = GameSingleton.Instance.GameDataManager;

		// Any recorded name that contains this object's name marks the cutscene as already played,
		// so Update and the trigger do nothing.
		foreach (string d in manager.CutScenes)
		{
			if(d.Contains(this.name))
			{
				isTrigger = true;
			}
		}
	   
		indiceEtatCour = -1;
		portalToEnable = new List<BoxCollider2D>();

		if (!isTrigger)
		{
			states = new CutSceneObject[3];
			
			states[0] = new CutSceneObject("cutScene1", null, null);
			states[1] = new CutSceneObject("Text1", "END", new string[1]{"01_01_hall_cutScene_entrance4"});
			states[2] = new CutSceneObject("Text2", "END", new string[1]{"01_01_hall_cutScene_entrance5"});

			player = GameObject.FindGameObjectWithTag("Player");
		}
	}
	
	private void Update()
	{
		if (!isTrigger && go)
		{
            if (isInitPosition)
            {
                CheckUiIsOn();
                GhostieComponent ghostie = player.GetComponent<GhostieComponent>();

                if (indiceEtatCour == -1)
                {
                    // The same hash-code key is passed when control is handed back in the final
                    // branch, which pairs the two calls.
                    Utils.enableDisablePlayerControl(true, gameObject.GetHashCode().ToString());
                    ghostie.Astar = true;
                    ghostie.isTargetLocked = false;
                    anim = player.GetComponent<Animator>();
                    anim.runtimeAnimatorController = animCutScene; 

                    indiceEtatCour++;
                }
                else if (indiceEtatCour >= states.Length - 1)
                {
                    player.GetComponent<PossessorComponent>().enabled = true;
                    // Until the possessor reports nothing possessed, this branch repeats each
                    // frame without finishing.
                    if (player.GetComponent<PossessorComponent>().Possessed == null)
                    {
                        indiceMessCour = 0;
                        afficheDial();

                        // The position read before the teardown is written back after it, so the
                        // player keeps the spot the cutscene left them in.
                        Vector3 position = player.transform.position;
                        isTrigger = true;

                        manager.UpdateCutScene(this.name);

                        Utils.enableDisablePlayerControl(false, gameObject.GetHashCode().ToString());
                        Utils.enableDisableScrolling(false, gameObject.GetHashCode().ToString());

                        Destroy(player.GetComponent<Animator>());
                        enableDisable(1);

                        player.transform.position = position;
                    }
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
            else
            {
                Vector3 distance = initPosition - player.transform.position;
                float distMagnitude = 0f;
                distMagnitude = distance.magnitude;

                distance = initPositionCam - Camera.main.transform.position;
                float distMagnitudeCam = distance.magnitude;
                distance.Normalize();

                // Each frame the camera covers 1/40 of the remaining gap: 4 units away it moves
                // 0.1, leaving 3.9.
                Vector3 cameraTo   = Camera.main.transform.position + distance * distMagnitudeCam / 40f;

                Camera.main.transform.position = cameraTo;

                // Only the player's distance is tested, and once it passes, the camera stops
                // gliding wherever it is.
                if (distMagnitude < 0.05)
                {
                    isInitPosition = true;
                }
            }
		}
	}
	
	

	private void OnTriggerEnter2D(Collider2D other) {
		if (other.tag == "PlayerSprite" && !isTrigger) 
		{
			// Without an active possession, the cutscene is recorded as played and skipped for
			// good.
			if (player.GetComponent<PossessorComponent>().Possessed != null)
			{
				player.GetComponent<PossessorComponent>().enabled = false;
				go = true;
				anim = player.AddComponent<Animator>(); 
				DisabledPlayer(initPosition);
				Utils.enableDisableScrolling(true, gameObject.GetHashCode().ToString());

				messBox = gameObject.GetComponent<MessageBoxComponent>();
				portalToEnable = new List<BoxCollider2D>();
				objectsToEnable = new List<Collider2D>();
				enableDisable(0);
			}
			else
		    {
		        isTrigger = true;
                manager.UpdateCutScene(this.name);
		    }
		}
	}
}
}
