/*
 * Sets initial solved states the first time a scene is entered. This happens only if none of the
 * enigmas is in the saved list and enigmaPrerec is empty or saved; then each enigma flagged in
 * initStates is activated. initStates is indexed in step with enigmas and must be at least as
 * long. A LevelHelper object with a GameSingleton must exist.
 */
using UnityEngine;

namespace Goetia
{
    public class ManageInitStateComponent : MonoBehaviour
    {
        public string enigmaPrerec;
        public EnigmaComponent[] enigmas;
        public bool[] initStates;

        void Start()
        {
            // Skip initial states once any of the enigmas has been saved
            bool alreadySaved = false;
            foreach (EnigmaComponent enigma in enigmas)
            {
                if (GameObject.Find("LevelHelper").GetComponent<GameSingleton>().GameDataManager.Enigmas.Contains(enigma.name))
                {
                    alreadySaved = true;
                }
            }

            if (!alreadySaved)
            {
                if (enigmaPrerec == string.Empty
                    || GameObject.Find("LevelHelper").GetComponent<GameSingleton>().GameDataManager.Enigmas.Contains(enigmaPrerec))
                {
                    int index = 0;
                    foreach (EnigmaComponent enigma in enigmas)
                    {
                        if (!enigma.trigger && initStates[index])
                        {
                            // activTrigg saves the name unless dontSave is set, which makes
                            // alreadySaved true on later loads, so this setup is skipped.
                            enigma.activTrigg();
                        }
                        index++;
                    }
                }
            }
        }
    }
}
