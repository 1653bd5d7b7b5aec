/*
 * Runs a piano puzzle. Each button name is added to currentCode, which keeps only its last
 * code.Length characters; when it equals code and every prerequisite enigma is recorded, the
 * enigma is triggered and the game quits.
 */
using UnityEngine;

namespace Goetia
{
    public class MiniGamePianoOrder : MiniGameCodeOrder
    {
        // Use this for initialization
        public override void Start()
        {
            base.Start();
        }

        // Update is called once per frame
        public override void Update()
        {
            base.Update();
        }

        public override void checkCode(string newButtonName)
        {
            currentCode += newButtonName;

            if (currentCode.Length > code.Length)
            {
                // Only one character is removed per press, so this works with single-character
                // button names. With code "CEG", presses C, E, E, G give "CEE", then "EEG".
                currentCode = currentCode.Remove(0, 1);                      
            }

            if (currentCode.Length == code.Length && currentCode == code)
            {
                // Test Enigmas Prerec
                bool testEnigma = true;
                if (enigmasPrerec != null)
                {
                    GameDataManager gm = GameSingleton.Instance.GameDataManager;
                    foreach (string enigmaPrerec in enigmasPrerec)
                    {
                        if (!gm.Enigmas.Contains(enigmaPrerec))
                            testEnigma = false;
                    }
                }

                // If every enigmas are ok, then we pass to the next minigame
                if (testEnigma)
                {
                    enigma.GetComponent<EnigmaComponent>().activTrigg();
                    quit();
                }
            }
        }
    }
}
