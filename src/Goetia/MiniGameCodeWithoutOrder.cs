/*
 * Runs a switch puzzle in which each button press flips one slot of currentCode between "ok" and
 * "nok". The puzzle is solved when exactly the slots listed in code are "ok" and every name in
 * enigmasPrerec is recorded in GameDataManager. On success it shows the optional win message once,
 * fires the enigma's trigger and starts the fade-out inherited from MiniGameComponent. Button
 * names count from 1, while code entries count from 0.
 */
using UnityEngine;

namespace Goetia
{
    public class MiniGameCodeWithoutOrder : MiniGameComponent
    {
        public GameObject[] buttons;
        /// <summary>
        /// Indexes into currentCode, counted from 0; a repeated entry changes nothing in either
        /// check.
        /// </summary>
        public int[] code;
        public string[] currentCode;

        public string[] enigmasPrerec;
        public string idMessMiniGameOk;
        public string idMessMiniGameNok;
        protected bool msgWinIsShow = false;
        protected bool msgFailIsShow = false;
        protected bool forceQuit = false;

        public override void Start()
        {
            base.Start();
            forceQuit = false;
            for (int i = 0; i < currentCode.Length; i++)
            {
                // Start resets every slot to "nok", so the length of currentCode set in the
                // inspector decides how many switches exist.
                currentCode[i] = "nok";
            }
        }

        public override void Update()
        {
            base.Update();
        }

        public void checkCode(string newButtonName)
        {
            // The button name must be an integer counted from 1: button "3" toggles
            // currentCode[2]. int.Parse throws on any other name.
            int idx = int.Parse(newButtonName);
		
            // On gère l'interrupteur
            if (currentCode[idx - 1] == "nok")
                currentCode[idx - 1] = "ok";
            else
                currentCode[idx - 1] = "nok";

            // Test
            bool result = true;
            // On vérifie que les spots nécessaires au code sont allumés
            for (int i = 0; i < code.Length; i++)
            {
                // First pass: every slot named in code must be lit. With code {0, 2}, buttons "1"
                // and "3" must be on.
                if (currentCode[code[i]] == "nok")
                {
                    result = false;
                    break;
                }
            }
            
            // On vérifie qu'il y aucun autre bouton allumé
            if(result)
            {
                // Second pass: any lit slot outside code fails the test. With code {0, 2} and
                // slots ok, ok, ok, slot 1 breaks the match.
                for(int i = 0; i < currentCode.Length; i ++)
                {
                    bool inCode = false;
                    for (int j = 0; j < code.Length; j++)
                    {
                        if(code[j] == i)
                        {
                            inCode = true;
                            break;
                        }
                    }
                    if(!inCode)
                    {
                        if (currentCode[i] == "ok")
                        {
                            result = false;
                            break;
                        }
                    }
                }
            }

            if (result)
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
                    // msgWinIsShow stops the win message from appearing a second time if a later
                    // press during the fade reaches this branch again.
                    if (idMessMiniGameOk != string.Empty && !msgWinIsShow)
                    {
                        this.GetComponent<MessageBoxComponent>().Display(string.Empty, idMessMiniGameOk);
                        msgWinIsShow = true;
                    }
                    enigma.GetComponent<EnigmaComponent>().activTrigg();
                    // Sets fadeOut directly instead of calling quit(), which skips the ActionBar
                    // and MessageBox checks made by the base quit.
                    fadeOut = true;
                }
            }
        }

        public override void quit()
        {
            // This override starts the fade without the base class's checks for an open action bar
            // or message box.
            fadeOut = true;
            forceQuit = true;
        }
    }
}
