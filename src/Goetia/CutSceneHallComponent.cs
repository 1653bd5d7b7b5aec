/*
 * Runs an intro cutscene as soon as the scene starts, unless a recorded cutscene name already
 * contains this object's name. Start locks control, unpossessing, wandering and scrolling. It also
 * gives the player an Animator with animCutScene and starts the black bars. Update tears all of
 * this down when the single state is reached. Separately, the ZoneName text fades in, holds and
 * fades out, but only when the cutscene was started.
 */
using Goetia;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Goetia
{
public class CutSceneHallComponent : CutSceneComponent
{
	public RuntimeAnimatorController animCutScene;

	private bool isTrigger;
	private GameDataManager manager;
	private Text ZoneName;

	private bool zoneNameFadeIn;
	private bool zoneNameFadeOut;
	private float timerZoneName = 0f;

	private void Start()
	{
		ZoneName = GameObject.Find("ZoneName").GetComponent<Text>();
		manager = GameSingleton.Instance.GameDataManager;

		foreach (string d in manager.CutScenes)
		{
			if(d.Contains(this.name))
			{
				isTrigger = true;
			}
		}
		portalToEnable = new List<BoxCollider2D>();

		if (!isTrigger)
		{
			states = new CutSceneObject[1];
			states[0] = new CutSceneObject("Waiting",null, null);

			// Variables
			player = GameObject.FindGameObjectWithTag("Player");

			// Zone Name
			zoneNameFadeIn = true;

			// Player
			anim = player.AddComponent<Animator>();
			// Each lock set here is released in Update's final branch, either with the same
			// hash-code key or by resetting the same flag.
			Utils.enableDisablePlayerControl(true, gameObject.GetHashCode().ToString());
			player.GetComponent<PossessorComponent>().unpossessDisabled = true;
			player.GetComponent<GhostieComponent>().disableWandering = true;

			// Camera
			Utils.enableDisableScrolling(true, gameObject.GetHashCode().ToString());

			// Cutscene
			anim.runtimeAnimatorController = animCutScene;

			messBox = gameObject.GetComponent<MessageBoxComponent>();
			portalToEnable = new List<BoxCollider2D>();
			objectsToEnable = new List<Collider2D>();
			enableDisable(0);

			startBlackBar();
		}
	}
	
	private void Update()
	{
		if (!isTrigger) 
		{
			GhostieComponent ghostie = player.GetComponent<GhostieComponent>();

			CheckUiIsOn();
			// With a single state, states.Length - 1 is 0, so this branch handles the whole
			// sequence.
			if (indiceEtatCour >= states.Length - 1)
			{
				// Teardown runs only while indiceMessCour is still 0; afficheDial is then called
				// once, and isTrigger stops this block from running again.
				if (indiceMessCour == 0)
				{
					Utils.enableDisablePlayerControl(false, gameObject.GetHashCode().ToString());
					player.GetComponent<PossessorComponent>().unpossessDisabled = false;
					ghostie.disableWandering = false;

					Destroy(player.GetComponent<Animator>());
					enableDisable(1);
					Utils.enableDisableScrolling(false, gameObject.GetHashCode().ToString());

					stopBlackBar();

					afficheDial();

					isTrigger = true;

					manager.UpdateCutScene(this.name);
				}
				else if (indiceMessCour >= states[indiceEtatCour].Messages.Length)
				{
					indiceEtatCour++;
					indiceMessCour = 0;
				}
				else
				{
					afficheDial();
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


		if (zoneNameFadeIn)
		{
			Color color = this.ZoneName.color;
			// Alpha rises by the frame time and is capped at 1, so a fade from 0 takes about one
			// second, roughly 60 frames at 60 fps.
			color.a = Mathf.Min(1f, color.a + Time.deltaTime);

			ZoneName.color = color;

			if (ZoneName.color.a >= 1f)
			{
				// The timer counts only while the label is fully visible and is never reset, so
				// the label holds for just over two seconds, once.
				if (timerZoneName > 2f)
				{
					zoneNameFadeOut = true;
					zoneNameFadeIn = false;
				}
				timerZoneName += Time.deltaTime;
			}
		}
		if (zoneNameFadeOut)
		{
			Color color = this.ZoneName.color;
			color.a -= Time.deltaTime;

			ZoneName.color = color;

			// The fade-out ends at alpha 0 or below; neither flag is set again, so the label shows
			// once per component.
			if (ZoneName.color.a <= 0f)
			{
				zoneNameFadeOut = false;
			}
		}
	}
}
}
