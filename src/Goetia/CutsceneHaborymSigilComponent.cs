/*
 * Runs a short Haborym cutscene with a six-entry state list through the inherited
 * cutSceneHaborim1Controller logic. The scene plays only after its gating enigma has triggered and
 * no MiniGame-tagged object is present. Start sets up the states or, if the scene already played,
 * enables a CutsceneHaborim2Controller on the same object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Goetia
{
    public class CutsceneHaborymSigilComponent : cutSceneHaborim1Controller
    {

        void Start()
        {
            // instance gameDataManager
            this.manager = GameSingleton.Instance.GameDataManager;
            // check if cutscene already played
            List<string> cuts = manager.CutScenes;
            foreach (string cut in cuts)
            {
                if (cut.Contains(this.cutsceneName))
                {
                    this.isTrigger = true;
                }
            }

            // fill in actual cutcenes states
            this.indiceEtatCour = -1;

            this.portalToEnable = new List<BoxCollider2D>();

            if (!this.isTrigger)
            {
                states = new CutSceneObject[6];
                states[0] = new CutSceneObject("Awake", null, null);

                states[1] = new CutSceneObject("Text1", "okText1", new string[] { "01_38_cabinet-of-curiosities_minigameOk_Haborym1_cutscene" });

                states[2] = new CutSceneObject("All1Start", null, null);
                states[3] = new CutSceneObject("All1Speak", "okAll1", new string[] { "01_38_cabinet-of-curiosities_minigameOk_Haborym2-all_cutscene" });
                states[4] = new CutSceneObject("All1End", null, null);

                states[5] = new CutSceneObject("End", "END", null);



                this.player = GameObject.FindGameObjectWithTag("Player");
            }
            else
            {
                // Turns on the CutsceneHaborim2Controller on this GameObject, not this component.
                this.GetComponent<CutsceneHaborim2Controller>().enabled = true;
            }
            // get enigam prereq
            GameObject[] enigmes = GameObject.FindGameObjectsWithTag("Enigma");
            foreach (GameObject enigmeGameObject in enigmes)
            {
                if (enigmeGameObject.name.Contains(this.enigmaPrereq))
                {
                    this.enigma = enigmeGameObject.GetComponent<EnigmaComponent>();
                }
            }
        }

        /// <summary>
        /// Polled every frame; the base cutscene advances only on frames where the enigma has
        /// triggered and no MiniGame-tagged object exists, so it pauses while a minigame is open.
        /// </summary>
        protected override void Update()
        {
            // verifying enigma
            if (this.enigma.trigger)
            {
                GameObject miniGame = GameObject.FindGameObjectWithTag("MiniGame");
                if (miniGame == null)
                {
                     base.Update();
                }
            }
        }
    }
}
