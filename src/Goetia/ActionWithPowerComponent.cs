/*
 * Runs the base action only if the player has at least one power this action asks for, among
 * vision, passer and strongSoul. Otherwise it fires the optional journal enigma and shows
 * messageNoPower.
 */
using UnityEngine;

namespace Goetia {
    public class ActionWithPowerComponent : ActionComponent {
        public bool needVision;
        public bool needPasser;
        public bool needStrong;

        public string messageNoPower;

        public EnigmaComponent journalEnigmaNoPower;

        private GhostieComponent player;


        void Start() {
            player = GameObject.FindGameObjectWithTag("Player").GetComponent<GhostieComponent>();
        }

        public override void doIt() {
            // With none of the three need flags set, this test is always false and only the
            // no-power branch runs.
            if ((needVision && player.vision) || (needPasser && player.passer) || (needStrong && player.strongSoul))
                base.doIt();
            else  {
                if (journalEnigmaNoPower != null) {
                    journalEnigmaNoPower.activTrigg();
                }
                
                GetComponent<MessageBoxComponent>().Display(message, messageNoPower);
            }
        }
    }
}
