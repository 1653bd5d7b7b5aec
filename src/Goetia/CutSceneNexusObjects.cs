/*
 * Starts a CutSceneStatic sequence by itself, without a collider, once its prerequisite cutscene
 * and enigma are recorded and InCutscene is false. When dependsOn is set, Update calls Trigger
 * after a one-second pause with control locked.
 */
using System.Collections.Generic;
using UnityEngine;
using Goetia;
using UnityEngine.SceneManagement;

namespace Goetia
{
public class CutSceneNexusObjects : CutSceneStatic
{
	public CutSceneNexusObjects dependsOn;
	public string requireEnigma;

	bool aboutToTrigger;

	public bool IsTrigger
	{
		get
		{
			return isTrigger;
		}
	}

	public bool CanBeTriggered
	{
		get
		{
			GameDataManager gdm = GameSingleton.Instance.GameDataManager;

			bool cs = dependsOn == null || gdm.CutScenes.Contains(dependsOn.gameObject.name);
			// An empty requireEnigma skips the enigma check; otherwise its name must be among the
			// recorded enigmas.
			bool en = requireEnigma == string.Empty || manager.Enigmas.Contains(requireEnigma);

			return !InCutscene && !go && cs && en;
		}
	}

	public override void Start()
	{
		aboutToTrigger = false;

		base.Start();


	}
	
	void OnTriggerEnter2D(Collider2D other)
	{
	}

	public override void Update()
	{
		if (!IsTrigger)
		{
			if (CanBeTriggered) {
				// aboutToTrigger stops the delay or Trigger from starting again while
				// CanBeTriggered stays true.
				if (!aboutToTrigger) {
					aboutToTrigger = true;
					if (dependsOn != null)
					{
						StartCoroutine(DelayTrigger());
					}
					else
					{
						Trigger();
					}
				}
			}
		}

		base.Update();
	}

	System.Collections.IEnumerator DelayTrigger()
	{
		Utils.enableDisablePlayerControl(true, gameObject.name);
		yield return new WaitForSeconds(1.0f);
		Utils.enableDisablePlayerControl(false, gameObject.name);

		Trigger();
	}
}
}
