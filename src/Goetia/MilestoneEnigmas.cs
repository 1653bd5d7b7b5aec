/*
 * Loads a list of enigma ids, each with an optional id to exclude, from a JSON resource. It
 * answers whether an enigma is a milestone and what fraction of milestones are solved. Each public
 * static method first calls EnsureInstance, which builds the singleton and loads the list once. A
 * missing file or node leaves an empty, non-null list, so loading is not retried.
 */
using UnityEngine;
using System;
using SimpleJSON;

using System.Collections.Generic;

namespace Goetia
{
    public class MilestoneEnigmas
    {
        private static MilestoneEnigmas instance;

        private List<EnigmaMarkerSoundEvent> enigmas;

        /// <summary>
        /// Path passed to Resources.Load, given without a file extension.
        /// </summary>
        private static string pathFileEnigmasTriggerSound = "Data/StepsEnigmas";
        private void InitEnigmas()
        {
            // The list is created before any checks, so failed loads still leave it non-null.
            enigmas = new List<EnigmaMarkerSoundEvent>();

            TextAsset file = Resources.Load(pathFileEnigmasTriggerSound) as TextAsset;
            if (file == null)
            {
                Debug.Log("fichier non existant");
                return;
            }

            JSONNode Data = JSONNode.Parse(file.text);

            //on vérifie que c'est le bon format de fichier
            JSONNode enigmasNode = Data["enigmas"];
            if (null == enigmasNode)
            {
                Debug.LogError("There is no enigmas node in this file!");
                return;
            }

            //On parcours chaque piles du fichier
            JSONArray list = Data["enigmas"].AsArray;

            foreach (JSONNode node in list)
            {
                // Entries without an "id" are skipped.
                if (null != node && null != node["id"])
                {
                    EnigmaMarkerSoundEvent enigma = new EnigmaMarkerSoundEvent();

                    enigma.enigma = node["id"];
                    enigma.enigmaToExclude = node["idToExclude"];

                    enigmas.Add(enigma);
                }

            }

        }

        private static void EnsureInstance()
        {
            if (instance == null)
            {
                instance = new MilestoneEnigmas();
            }

            if (instance.enigmas == null)
            {
                instance.InitEnigmas();
            }
        }

        /// <summary>
        /// The first entry with a matching id decides the result. It is not a milestone if its
        /// exclusion id is non-empty and already solved.
        /// </summary>
        public static bool IsMilestone(string enigma)
        {
            EnsureInstance();

            foreach (EnigmaMarkerSoundEvent sEvent in instance.enigmas)
            {
                if (sEvent.enigma == enigma)
                {
                    if (sEvent.enigmaToExclude != string.Empty && GameSingleton.Instance.GameDataManager.Enigmas.Contains(sEvent.enigmaToExclude))
                        return false;
                    else
                        return true;
                }
            }
            return false;
        }

        public static float RatioDone(GameDataManager gdm) {
            EnsureInstance();
            // Five entries are left out of the denominator, e.g. 25 entries give a total of 20.
            float total = instance.enigmas.Count - 5;

            List<string> countEnigmasSolved = new List<string>();
            foreach (EnigmaMarkerSoundEvent sEvent in instance.enigmas)
            {
                // Only solved entries with a non-empty exclusion id count. An entry is not added
                // when its exclusion id is already in the list. For example, if A excludes B, B
                // excludes A and both are solved, A is added, then B is skipped because A is
                // present, so the count is 1.
                if (gdm.Enigmas.Contains(sEvent.enigma) && sEvent.enigmaToExclude != string.Empty)
                {
                    if(!countEnigmasSolved.Contains(sEvent.enigmaToExclude))
                        countEnigmasSolved.Add(sEvent.enigma);
                }
            }

            // Float division, e.g. 10 counted out of a total of 20 gives 0.5.
            return countEnigmasSolved.Count / total;
        }

    }
}
