/*
 * Waits until every enigma in enigmasPrerec is recorded in the game data, then adds each element
 * to the codex and removes itself. An empty prerequisite list adds the elements on the first
 * frame.
 */
using UnityEngine;

namespace Goetia {
    public class AddElementCodex : MonoBehaviour {
        public string[] enigmasPrerec;
        public string[] elementToAdd;

        private GameDataManager gdm;

        void Start() {
            this.gdm = GameObject.Find("LevelHelper").GetComponent<GameSingleton>().GameDataManager;
        }

        // Update is called once per frame
        void Update() {
            bool canToAdd = true;
            foreach (string enigma in enigmasPrerec) {
                if (!this.gdm.Enigmas.Contains(enigma)) {
                    canToAdd = false;
                }
            }
            if (canToAdd) {
                foreach (string element in elementToAdd) {
                    gdm.UpdateCodex(element);
                }
                // Removing the component stops the checks, so the elements are added only once.
                Destroy(this);
            }
        }
    }
}
