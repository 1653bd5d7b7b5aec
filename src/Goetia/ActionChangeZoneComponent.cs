/*
 * Moves the player to another zone when this object is used, optionally requiring the possessed
 * object's name to contain objectNameRequired. On success it first fires an attached
 * EnigmaComponent's activTrigg, if there is one, and then asks GameSingleton to switch levels
 * through OnPortalClick(from, nextLevel).
 */
namespace Goetia
{
    using UnityEngine;

    public class ActionChangeZoneComponent : ActionWithObjectComponent
    {

        public string nextLevel;
        public string from;

        public override void doIt()
        {
            if (objectNameRequired != "")
            {
                var playerPossessor = player.GetComponent<PossessorComponent>();
                if (playerPossessor.Possessed != null && playerPossessor.Possessed.name.Contains(objectNameRequired))
                {
                    EnigmaComponent enigma = gameObject.GetComponent<EnigmaComponent>();
                    if (enigma != null)
                    {
                        enigma.activTrigg();
                    }
                    GameSingleton.Instance.OnPortalClick(from, nextLevel);
                }
                else if (idMessWrongObject != "")
                {
                    // With a wrong or missing object, a message appears only if idMessWrongObject
                    // is set; otherwise the click is ignored.
                    var messageBox = gameObject.GetComponent<MessageBoxComponent>();
                    messageBox.Display("", idMessWrongObject);
                }

            }
            else
            {
                EnigmaComponent enigma = gameObject.GetComponent<EnigmaComponent>();
                if (enigma != null)
                {
                    enigma.activTrigg();
                }
                GameSingleton.Instance.OnPortalClick(from, nextLevel);
            }
        }
    }
}
