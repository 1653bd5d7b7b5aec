/*
 * On every frame, enables the linked action when at least one listed enigma has fired, or when the
 * player possesses an object whose name exactly matches an entry in possessedItems, and disables
 * it otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Goetia {
    public class ActiveActionIfAtLeast : MonoBehaviour {
        public ActionComponent action;
        public List<EnigmaComponent> enigmas;
        public List<string> possessedItems;
        private PossessorComponent player;

        bool CanActivate(){
            foreach(EnigmaComponent enigma in enigmas){
                if(enigma.trigger) return true;
            }

            // The player's PossessorComponent is looked up once and cached; it is needed only when
            // no enigma has fired.
            if (player == null) {
                GameObject playerGo = GameObject.FindGameObjectWithTag ("Player");
                player = playerGo.GetComponent<PossessorComponent> ();
            }
            if (player.Possessed != null) {
                foreach (string item in possessedItems) {
                    if (player.Possessed.gameObject.name == item) return true;
                }
            }
            return false;
        }

        void Update()
        {
            action.actionDisabled = !CanActivate() ;
        }
    }
}
