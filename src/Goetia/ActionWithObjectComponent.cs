/*
 * Runs an action that needs the player to possess an object whose name contains
 * objectNameRequired. When idMessWrongObject is empty, Update disables the action unless such an
 * object is possessed; otherwise Update leaves actionDisabled unchanged, and doIt shows
 * idMessWrongObject for a wrong or missing object. With the right object, doIt picks its message
 * from actionBlocked, ignoreEnigma and the state of an EnigmaComponent on the same object.
 */
using UnityEngine;

namespace Goetia {
    public class ActionWithObjectComponent : ActionComponent {
        public string objectNameRequired;
        public string idMessWrongObject;
        public string idMessGoodObject;
        public bool ignoreEnigma;

        protected GameObject player;

    
        void Start() {
            player = GameObject.FindGameObjectWithTag("Player");
            possessor = player.GetComponent<PossessorComponent>();
        }

        void Update() {
            if (idMessWrongObject == string.Empty) {
                if (possessor.Possessed != null) {
                    // This is a substring match, so any possessed name that contains
                    // objectNameRequired is accepted.
                    if (possessor.Possessed.name.Contains(objectNameRequired)) {
                        actionDisabled = false;
                    }
                    else {
                        actionDisabled = true;
                    }
                }
                else {
                    actionDisabled = true;
                }
            }
        }

        public override void doIt() {
            MessageBoxComponent msgbox = gameObject.GetComponent<MessageBoxComponent>();

            // Same substring test as in Update, so with an empty idMessWrongObject the
            // wrong-object branch below is reached only if the action runs while disabled.
            if (possessor.Possessed != null && possessor.Possessed.name.Contains(objectNameRequired)) {
                if (!actionBlocked) {
                    if (ignoreEnigma) {
                        msgbox.Display(message, idMessage);
                    }
                    else {
                        EnigmaComponent enigmaComponent = gameObject.GetComponent<EnigmaComponent>();
                        
                        if (enigmaComponent != null) {
                            if (msgbox != null) {
                                // Message order: an enigma that has already fired shows
                                // idMessageEnigmaOk, one whose prerequisites pass shows
                                // idMessagePrecTriggOk, and anything else shows the default
                                // message; an empty id shows nothing.
                                if (enigmaComponent.trigger) {
                                    if (idMessageEnigmaOk != string.Empty) {
                                        msgbox.Display(string.Empty, idMessageEnigmaOk);
                                    }
                                }
                                else if (enigmaComponent.verifTrigg()) {
                                    if (idMessagePrecTriggOk != string.Empty) {
                                        msgbox.Display(string.Empty, idMessagePrecTriggOk);
                                    }
                                }
                                else {
                                    msgbox.Display(message, idMessage);
                                }
                            }

                            // The trigger is activated and the sound played on every use with the
                            // right object, whatever message was shown and even when msgbox is
                            // null.
                            enigmaComponent.activTrigg();

                            playSound();
                        } else {
                            // Without an EnigmaComponent, the good-object message is shown
                            // instead.
                            msgbox.Display(message, idMessGoodObject);
                        }
                    }
                } else {
                    msgbox.Display(message, idMessage);
                }
            }
            else {
                msgbox.Display(message, idMessWrongObject);
            }
        }
    }
}
