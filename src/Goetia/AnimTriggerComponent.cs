using UnityEngine;
using System.Collections.Generic;

namespace Goetia {
    public class AnimTriggerComponent : MonoBehaviour {
        public string endStateName;
        public string triggerName;
        private Animator[] anims;

        private GameDataManager manager;

        

        /// <summary>
        /// Static: one flag is shared by every AnimTriggerComponent and kept until set again. Any
        /// instance that plays, or finds its cut scene saved, stops the others from playing.
        /// </summary>
        public static bool isAlreadyTriggered = false;

        void Start() {
            GameSingleton instance = GameSingleton.Instance;
            manager = null;
            if (instance != null) {
                manager = instance.GameDataManager;
            }

            List<string> dataSavedIsAlreadyTrigged = manager.CutScenes;
            foreach(string cutScene in dataSavedIsAlreadyTrigged) {
                // Substring test, so any saved name that contains this object's name counts as
                // already played.
                if(cutScene.Contains(name)) {
                    isAlreadyTriggered = true;
                }
            }

            if(!isAlreadyTriggered) {
                // anims stays null when already played, so Update and the trigger do nothing with
                // animators.
                anims = gameObject.GetComponentsInChildren<Animator>();
            }
        }



        // Update is called once per frame
        void Update () {
            //Si l'animation est arrivé a son terme on arrete le trigger.
            if(anims != null) {
                // Only the first animator's base layer is checked. Reaching endStateName clears
                // the bool on all of them.
                if(anims[0].GetCurrentAnimatorStateInfo(0).nameHash == Animator.StringToHash(endStateName)) {
                    for (int i = 0; i < anims.Length; i++) {
                        anims[i].SetBool(triggerName, false);
                    }
                }
            }
        }

        void OnTriggerEnter2D(Collider2D other) {
            // On ajoute un contrôle pour s'assurer que c'est bien le joueur qui est rentré dans la zone de derang dclenchée
            if(other.tag == "PlayerSprite" && !isAlreadyTriggered) {
                isAlreadyTriggered = true;
                for (int i = 0; i < anims.Length; i++) {
                    anims[i].SetBool(triggerName, true);
                    manager.UpdateCutScene(name);
                }
            }
        }
    }
}
