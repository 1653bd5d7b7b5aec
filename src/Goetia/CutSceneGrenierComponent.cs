/*
 * Builds a two-state sequence only when no recorded cutscene name contains this object's name. It
 * then picks the EnigmaComponent from the Enigma-tagged objects whose name contains enigmaPrereq.
 */
using System.Collections.Generic;
using UnityEngine;
using Goetia;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Goetia
{
public class CutSceneGrenierComponent : CutsceneSacristieComponent
{
	private void Start()
	{
		manager = GameSingleton.Instance.GameDataManager;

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
			states = new CutSceneObject[2];
			
			states[0] = new CutSceneObject("spiritGrenier",null, null);
			states[1] = new CutSceneObject("End", "END", null);

			player = GameObject.FindGameObjectWithTag("Player");
		}

		GameObject[] enigmas = GameObject.FindGameObjectsWithTag("Enigma");
		for (int i = 0; i < enigmas.Length; i++)
		{
			// When several names match, the last one in the returned array wins.
			if (enigmas[i].name.Contains(enigmaPrereq))
			{
				enigma = enigmas[i].GetComponent<EnigmaComponent>();
			}
		}
	}
}
}
