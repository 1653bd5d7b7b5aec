/*
 * Runs a text-input puzzle on this object. Update enables the action only while its possession
 * rule holds. doIt shows a status message and opens the InputBoxComponent, and checkInput takes
 * the typed text. An accepted answer blocks further messages, then after a short delay fires the
 * chosen EnigmaComponent's activTrigg and closes the box. Start must run before Update or doIt,
 * because both read the player possessor and enigma it caches.
 */
using UnityEngine;
using System.Collections;

namespace Goetia
{
    public class ActionAskForInputComponent : ActionComponent {
        /// <summary>
        /// Substring that the possessed object's name must contain; an empty value lets the action
        /// run with nothing possessed.
        /// </summary>
        public string objectNameRequired;
        /// <summary>
        /// Second accepted answer, routed to enigmaEaster instead of this object's enigma; it is
        /// compared with upper-cased input, so it must stay in upper case.
        /// </summary>
        public string easterInput = "TACO-SAN";
        public string correctInput;
        public EnigmaComponent enigmaEaster;
        private GameObject player;
        private EnigmaComponent enigma;
        private PossessorComponent playerPossessor;
        // Use this for initialization
        void Start()
        {
            player = GameObject.FindGameObjectWithTag("Player");
            enigma = gameObject.GetComponent<EnigmaComponent>();
            playerPossessor = player.GetComponent<PossessorComponent>();
        }

        // Update is called once per frame
        void Update()
        {
            if (objectNameRequired != "")
            {
                // When a name is required, possessing nothing disables the action just as
                // possessing the wrong object does.
                if (playerPossessor.Possessed != null)
                {
                    if (playerPossessor.Possessed.name.Contains(objectNameRequired))
                    {
                        actionDisabled = false;
                    }
                    else
                    {
                        actionDisabled = true;
                    }
                }
                else
                {
                    actionDisabled = true;
                }
            }
            else
            {
                actionDisabled = false;
            }
        }

        public bool checkInput(string text)
        {
            bool isEnding = false;
            Debug.Log("actionText=" + text);
            // Only the typed text is upper-cased, so correctInput must be stored in upper case to
            // match. It is tested before easterInput, so it wins if both values are equal.
            if (text.ToUpper().Equals(this.correctInput))
            {

                InputBoxComponent inputComponent = gameObject.GetComponent<InputBoxComponent>();
                // Raised at once, before the 0.25 s wait in WaitThenQuit.
                inputComponent.blockMessage = true;
                StartCoroutine(WaitThenQuit(enigma));
                isEnding = true;
            }
            else if (text.ToUpper().Equals(this.easterInput))
            {
                InputBoxComponent inputComponent = gameObject.GetComponent<InputBoxComponent>();
                inputComponent.blockMessage = true;
                StartCoroutine(WaitThenQuit(enigmaEaster));
                isEnding = true;
            }
            // True means the input was accepted and the box is about to close; any other text
            // returns false and leaves the box as it is.
            return isEnding;
        }

        protected IEnumerator WaitThenQuit(EnigmaComponent enigma)
        {
            // The parameter shadows the enigma field, so this fires whichever enigma checkInput
            // chose, and the box is closed only after activTrigg returns.
            yield return new WaitForSeconds(0.25f);
            enigma.activTrigg();
            InputBoxComponent inputComponent = gameObject.GetComponent<InputBoxComponent>();
            inputComponent.close = true;
        }

        public override void doIt()
        {
            MessageBoxComponent messageBox = gameObject.GetComponent<MessageBoxComponent>();
            InputBoxComponent inputBox = gameObject.GetComponent<InputBoxComponent>();
            if (!actionBlocked)
            {
                // With no EnigmaComponent on this object, an unblocked action does nothing at all.
                if (enigma != null)
                {
                    if (messageBox != null)
                    {
                        // Already solved: only the success message is shown, and only if one is
                        // configured.
                        if (enigma.trigger)
                        {
                            if (idMessageEnigmaOk != "")
                            {
                                messageBox.Display("", idMessageEnigmaOk);
                            }
                        }
                        else
                        {
                            if (enigma.verifTrigg())
                            {
                                if (idMessagePrecTriggOk != "")
                                {
                                    messageBox.Display("", idMessagePrecTriggOk);
                                }
                            }
                            else
                            {
                                messageBox.Display(this.message, idMessage);
                            }
                        }
                    }
                    // The input box opens whenever an enigma exists, even if it is already
                    // triggered, its precondition failed, or there is no MessageBoxComponent.
                    inputBox.Display(this);
                }
            }
            else
            {
                // A blocked action falls back to the default message, so a MessageBoxComponent
                // must exist here.
                messageBox.Display(this.message, idMessage);
            }
        }
    }
}
