/*
 * Makes a one-time change to another Behaviour once the saved enigma list contains a given name,
 * or lacks it when ifEnigmaAbsent is set. The change either destroys that Behaviour or sets its
 * enabled flag to the opposite of disable. Start gets the GameDataManager from GameSingleton and
 * removes this component if there is none. Update checks every frame and, by default, disables
 * itself after acting.
 */
using UnityEngine;

namespace Goetia
{
    public class EnableDisableComponentAfterEnigma : MonoBehaviour
    {
        public string enigma;
        public bool ifEnigmaAbsent;
        public bool disable;
        public Behaviour component;
        public bool destroyComponent;
        private GameDataManager gdm;
        public bool disableSelfAfterDone = true;

        private void Start()
        {
            GameSingleton gameManager = GameSingleton.Instance;
            if (gameManager != null)
            {
                gdm = gameManager.GameDataManager;
            }
            if (gdm == null)
            {
                Debug.LogError("Could not find game data manager");
                // Destroy is deferred to the end of the frame, so it is also disabled here to keep
                // Update from running without a manager.
                Destroy(this);
                // Destroy is deferred to the end of the frame, so this also keeps Update from
                // running without a manager.
                enabled = false;
                return;
            }
        }

        private void Update()
        {
            // The != inverts the test: with ifEnigmaAbsent true it acts while the name is missing,
            // otherwise while it is present.
            if (gdm.Enigmas.Contains(enigma) != ifEnigmaAbsent && component != null)
            {
                if (destroyComponent)
                {
                    Destroy(component);
                }
                else
                {
                    component.enabled = !disable;
                }
                if(disableSelfAfterDone)
                    this.enabled = false;
            }
        }
    }
}
