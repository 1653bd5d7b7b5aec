using UnityEngine;

namespace Goetia
{
    /// <summary>
    /// Code lock where pressing the same button again counts another rotation. currentCode stores
    /// each button name followed by its press count, e.g. "L2R1".
    /// </summary>
    public class MiniGameCodeOrderRotation : MiniGameCodeOrder
    {
        private string lastInputName = string.Empty;
        private int rotationCount = 1;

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
            // Si le boutton actionné n'est pas le même que le précédent
            if (lastInputName != newButtonName)
            {
                // On le passe à la valeur du nouveau
                lastInputName = newButtonName;
                // Et on remet le compteur à 1
                rotationCount = 1;

                currentCode += lastInputName + rotationCount;
            }
            else
            {
                rotationCount++;
                // Strip the old count's digits before appending the new one. "L9" then L again
                // gives rotationCount 10, drops the one digit "9", and leaves "L10".
                currentCode = currentCode.Remove(currentCode.Length-(rotationCount-1).ToString().Length);
                currentCode += rotationCount;
            }

            if (currentCode.Length > code.Length)
            {
                // When too long, drop the first character, then keep dropping until the string
                // starts with 'R' or 'L' again, so only the oldest whole entry goes.
                currentCode = currentCode.Remove(0, 1);
                while (currentCode.Length > 0 && (currentCode[0] != 'R' && currentCode[0] != 'L'))
                    currentCode = currentCode.Remove(0, 1);
            }

            // Only a string of exactly the code's length can match.
            if (currentCode.Length == code.Length)
            {
                if (currentCode == code)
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
                        if (idMessMiniGameOk != string.Empty)
                        {
                            this.GetComponent<MessageBoxComponent>().Display(string.Empty, idMessMiniGameOk);
                            msgWinIsShow = true;
                        }
                        enigma.GetComponent<EnigmaComponent>().activTrigg();
                        quit();
                    }
                }
            }
        }
    }
}
