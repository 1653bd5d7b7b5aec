/*
 * Builds a two-state cutscene (fatherMovement, then END) unless the object's name already appears
 * in the saved cutscenes. The state index starts at -1, before the first state. It then looks up
 * the prerequisite enigma by name.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Sprites;

namespace Goetia
{
	public class CutSceneEntreeMaison : CutSceneTower
	{
		void Start()
		{
			manager = GameSingleton.Instance.GameDataManager;
			List<string> cutScenes = manager.CutScenes;
			foreach (string cutScene in cutScenes) {
				if (cutScene.Contains (name)) {
					isTrigger = true;
				}
			}
			//On met l'etat courant avant le premier état pour pouvoir suspendre le temps que le groom approche l'elrimator
			indiceEtatCour = -1;
			portalToEnable = new List<BoxCollider2D> ();
			if (!isTrigger) {
				states = new CutSceneObject[2];
				states [0] = new CutSceneObject ("fatherMovement", null, null);
				states [1] = new CutSceneObject ("End", "END", null);

				player = GameObject.FindGameObjectWithTag ("Player");
			} 
			// Substring match on Enigma-tagged objects; when several names match, the last one
			// found is kept.
			GameObject[] enigmas = GameObject.FindGameObjectsWithTag ("Enigma");
			foreach (GameObject enigma in enigmas) {
				if (enigma.name.Contains (enigmaPrereq)) {
					this.enigma = enigma.GetComponent<EnigmaComponent> ();
				}
			}
			// When no object in the scene matches but the saved enigma list holds enigmaPrereq,
			// enigmaOk counts the prerequisite as met.
			if (this.enigma == null && manager.Enigmas.Contains(enigmaPrereq)) {
				enigmaOk = true;
			}
		}
	}
}
