/*
 * Prepares the statue-room cutscene when the scene starts, filling fields declared on the
 * CutsceneMalphasChurchComponent base. It finds the Malphas-tagged object and checks the saved
 * cutscene list to decide whether the scene was already played. Only when it was not played does
 * it build a fourteen-step state table and find the player. In both cases it looks up the enigma
 * component whose object name contains enigmaPrereq.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Goetia
{
    /// <summary>
    /// Manage the cutscene executing with animator with a method called from a external script (eg. Animation Travelling)
    /// </summary>
    public class CutsceneMalphasStatues : CutsceneMalphasChurchComponent
    {


        void Start()
        {
            manager = GameSingleton.Instance.GameDataManager;

            List<string> cutscenes = manager.CutScenes;

            Malphas = GameObject.FindWithTag("Malphas");

            // A saved name that contains this GameObject's name counts as a match, so a longer
            // saved name that embeds this one also marks the scene as played.
            foreach (string cutName in cutscenes)
            {
                if (cutName.Contains(this.name))
                {
                    isTrigger = true;
                }
            }

            // -1 sits before the table's first entry, so playback starts from a setup step rather
            // than from states[0].
            indiceEtatCour = -1;

            portalToEnable = new List<BoxCollider2D>();

            if (!isTrigger)
            {


                // Fourteen entries in playing order. The table and the player reference are set
                // only for an unplayed scene, so on a replay both keep their previous values.
                states = new CutSceneObject[14];
                states[0] = new CutSceneObject("IntroStatue");
                states[1] = new CutSceneObject("Malphas1", "OkMalphas1", new string[1] { "04_12_salle-des-statues_Malphas1" });
                states[2] = new CutSceneObject("Text1", "OkText1", new string[1] { "04_12_salle-des-statues_Malphas2" });
                states[3] = new CutSceneObject("Malphas2", "OkMalphas2", new string[1] { "04_12_salle-des-statues_Malphas3" });
                states[4] = new CutSceneObject("Text2", "OkText2", new string[1] { "04_12_salle-des-statues_Malphas4" });
                states[5] = new CutSceneObject("Malphas3", "OkMalphas3", new string[1] { "04_12_salle-des-statues_Malphas5" });
                states[6] = new CutSceneObject("Text3", "OkText3", new string[1] { "04_12_salle-des-statues_Malphas6" });
                states[7] = new CutSceneObject("Malphas4", "OkMalphas4", new string[1] { "04_12_salle-des-statues_Malphas7" });
                states[8] = new CutSceneObject("Text4", "OkText4", new string[1] { "04_12_salle-des-statues_Malphas8" });
                states[9] = new CutSceneObject("Malphas5", "OkMalphas5", new string[1] { "04_12_salle-des-statues_Malphas9" });
                states[10] = new CutSceneObject("Malphas6", "OkMalphas6", new string[1] { "04_12_salle-des-statues_Malphas10" });
                states[11] = new CutSceneObject("Outro");
                states[12] = new CutSceneObject("Text5", "OkText5", new string[1] { "04_12_salle-des-statues_Malphas11" });
                states[13] = new CutSceneObject("End", "END");

                player = GameObject.FindGameObjectWithTag("Player");

            }
            // If several Enigma-tagged names contain enigmaPrereq, the last one found wins. If
            // none match, enigma keeps its previous value.
            GameObject[] enigmaObjects = GameObject.FindGameObjectsWithTag("Enigma");
            foreach (GameObject obj in enigmaObjects)
            {
                if (obj.name.Contains(enigmaPrereq))
                {
                    enigma = obj.GetComponent<EnigmaComponent>();

                }
            }
        }
    }
}
