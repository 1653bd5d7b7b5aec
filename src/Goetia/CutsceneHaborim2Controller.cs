/*
 * Runs the longer Haborym cutscene through the inherited cutSceneHaborim1Controller logic, with
 * its own 18-entry state list. The cutscene does not start until about two seconds after the
 * component begins updating. Start marks the scene as played if saved data names it, builds the
 * states, and finds the gating enigma. Update holds back the base update until the timer passes
 * the start delay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Goetia
{
    public class CutsceneHaborim2Controller : cutSceneHaborim1Controller
    {
        /// <summary>
        /// Seconds accumulated across frames; it keeps growing after the delay has passed.
        /// </summary>
        private float timer = 0f;

        /// <summary>
        /// Delay in seconds before base.Update is first called.
        /// </summary>
        private float start = 2f;

        void Start()
        {
            // instance gameDataManager
            this.manager = GameSingleton.Instance.GameDataManager;
            // check if cutscene already played
            List<string> cuts = manager.CutScenes;
            foreach (string cut in cuts)
            {
                // Matched against cutsceneName rather than the object's name; any saved entry
                // containing it counts as played.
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
                // Speaking parts follow a Start, Speak, End pattern, and only Speak entries carry
                // a message key and dialogue ids. The final End entry carries the END key.
                states = new CutSceneObject[18];
                states[0] = new CutSceneObject("Awake", null, null);

                states[1] = new CutSceneObject("Snake1Start", null, null);
                states[2] = new CutSceneObject("Snake1Speak", "okSnake1", new string[] { "01_38_cabinet-of-curiosities_cutscene_if(switchused)_Haborym1.1-snake" });
                states[3] = new CutSceneObject("Snake1End", null, null);


                states[4] = new CutSceneObject("Cat1Start", null, null);
                states[5] = new CutSceneObject("Cat1Speak", "okCat1", new string[] { "01_38_cabinet-of-curiosities_cutscene_if(switchused)_Haborym1.2-cat" });
                states[6] = new CutSceneObject("Cat1End", null, null);

                states[7] = new CutSceneObject("Woman1Start", null, null);
                states[8] = new CutSceneObject("Woman1Speak", "okWoman1", new string[] { "01_38_cabinet-of-curiosities_cutscene_if(switchused)_Haborym1.3-woman" });
                states[9] = new CutSceneObject("Woman1End", null, null);


                states[10] = new CutSceneObject("Text1", "okText1", new string[] { "01_38_cabinet-of-curiosities_cutscene_if(switchused)_Haborym2" });

                states[11] = new CutSceneObject("All1Start", null, null);
                states[12] = new CutSceneObject("All1Speak", "okAll1", new string[] { "01_38_cabinet-of-curiosities_cutscene_if(switchused)_Haborym3.1-all" });
                states[13] = new CutSceneObject("All1End", null, null);


                states[14] = new CutSceneObject("Woman2Start", null, null);
                states[15] = new CutSceneObject("Woman2Speak", "okWoman2", new string[] { "01_38_cabinet-of-curiosities_cutscene_if(switchused)_Haborym3.2-woman" });
                states[16] = new CutSceneObject("Woman2End", null, null);

                states[17] = new CutSceneObject("End", "END", null);


               
                this.player = GameObject.FindGameObjectWithTag("Player");
            }
            else
            {
                // When the scene has already played, this component is kept enabled; states and
                // player are left unset.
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
        /// Because the check comes before the increment, base.Update first runs on the frame after
        /// the timer exceeds 2. For example, at 0.5 s steps, the timer reads 2.5 on the fifth call,
        /// and that call is the first to run it.
        /// </summary>
        protected override void Update()
        {

            if (timer > start)
            {
                base.Update();
            }

            timer += Time.deltaTime;
            

        }
    }

}
