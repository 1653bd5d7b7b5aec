/*
 * Holds one puzzle's solved state (trigger) and decides when it becomes solved. Awake restores
 * trigger from the saved enigma list, keyed by the GameObject name, and sets the collider to
 * match. Update and OnTriggerEnter2D watch what the player possesses and what collides, and call
 * activTrigg. activTrigg checks prerequisites through verifTrigg, sets trigger and
 * firstActivation, and saves the name. It also resets and deletes the enigmas named in
 * nomsTriggerToDisable. Other components read trigger as the lasting state and firstActivation as
 * a fresh solve.
 */
using UnityEngine;

namespace Goetia
{
    public class EnigmaComponent : MonoBehaviour
    {

        public string objToPossessToTriggEnigma = string.Empty;
        public string objToCollideToTriggEnigma = string.Empty;

        /// <summary>
        /// Names that must be in the saved list: all of them, or at least one when
        /// activeEnigmaIfOneTriggerOk is set.
        /// </summary>
        public string[] nomsTriggerPrereq;
        public string[] nomsTriggerToDisable;

        public bool trigger;
        public bool firstActivation;

        public bool disableEnigmaIfCompleted;
        public bool disableEnigmaBeforePrereq;
        public bool triggEnigmaWhenPlayerCollide;
        public bool tryToTriggEnigma;
        public bool activeEnigmaOnStart;
        public bool activeEnigmaIfOneTriggerOk;

        public bool dontSave;

        private GameObject player;
        private PossessorComponent playerPossessor;

        private Collider2D collider2d;

        void Awake()
        {
            // Initialization
            collider2d = GetComponent<Collider2D>();

            GameSingleton gameManager = GameSingleton.Instance;
            GameDataManager manager = null;
            if (gameManager != null)
            {
                manager = gameManager.GameDataManager;
            }

            if (manager != null)
            {
                // The GameObject name is the save key, the same one activTrigg passes to
                // UpdateEnigma.
                if (manager.Enigmas.Contains(name))
                {
                    trigger = true;
                }
            }

            // Test component
            if (trigger)
            {

                ActionComponent actionComponent = gameObject.GetComponent<ActionComponent>();
                if (actionComponent != null)
                {
                    actionComponent.actionBlocked = false;
                    firstActivation = false;
                }

                if (disableEnigmaIfCompleted)
                {
                    SetCollider2DEnabled(false);
                }

            }
            else
            {
                if (disableEnigmaBeforePrereq)
                {
                    SetCollider2DEnabled(false);
                }
            }

            // Runs in Awake, before Start has found the player.
            if (activeEnigmaOnStart)
            {
                activTrigg();
            }

        }

        void Start()
        {

            // Initialization
            player = GameObject.FindGameObjectWithTag("Player");
            // Needs an object tagged Player with a PossessorComponent; Update reads
            // playerPossessor every frame while unsolved.
            playerPossessor = player.GetComponent<PossessorComponent>();

        }

        void Update()
        {

            // Re-enables the collider once prerequisites hold; this repeats every frame until the
            // enigma is solved.
            if (verifTrigg() && !trigger && disableEnigmaBeforePrereq)
            {
                SetCollider2DEnabled(true);
                disableEnigmaBeforePrereq = true;
            }

            if (!trigger)
            {

                PosessibleComponent playerPossess = playerPossessor.Possessed;

                if (objToPossessToTriggEnigma != string.Empty
                    && playerPossess != null && playerPossess.name == objToPossessToTriggEnigma)
                {
                    activTrigg();
                }

                // && binds tighter than ||, so this fires when tryToTriggEnigma is set and either
                // no possession name is required or the player possesses the named object.
                if (tryToTriggEnigma && objToPossessToTriggEnigma == string.Empty
                    || tryToTriggEnigma && objToPossessToTriggEnigma != string.Empty
                    && playerPossess != null && playerPossess.name == objToPossessToTriggEnigma)
                {
                    activTrigg();
                }

            }

            // Keeps the collider off every frame once solved.
            if(trigger && disableEnigmaIfCompleted)
            {
                SetCollider2DEnabled(false);
            }
        }

        private void SetCollider2DEnabled(bool state)
        {
            if (collider2d != null)
            {
                collider2d.enabled = state;
            }
        }

        void OnTriggerEnter2D (Collider2D other)
        {
            if (verifTrigg())
            {
                //ghost
                if (other.gameObject.layer == 23 && other.transform.parent.name == objToCollideToTriggEnigma)
                {
                    activTrigg();
                }

                if (triggEnigmaWhenPlayerCollide && other.tag == "PlayerSprite")
                {
                    activTrigg();
                }
            }
        }

        public void activTrigg ()
        {

            GameSingleton instance = GameSingleton.Instance;
            GameDataManager gameDataManager = null;
            if (instance != null)
            {
                gameDataManager = instance.GameDataManager;
            }

            // Calls after the enigma is solved do nothing, so repeated activTrigg calls are
            // harmless.
            if (!trigger)
            {

                if (nomsTriggerPrereq != null)
                {

                    if (verifTrigg())
                    {

                        trigger = true;
                        firstActivation = true;

                        // Saving needs a GameSingleton with a GameDataManager; with dontSave the
                        // solved state lasts only for this scene.
                        if (!dontSave)
                            gameDataManager.UpdateEnigma(gameObject.name);

                        if (nomsTriggerToDisable != null)
                        {
                            foreach (string trigName in nomsTriggerToDisable)
                            {
                                GameObject triggToDisable = GameObject.Find(trigName);
                                if (triggToDisable != null)
                                {
                                    // Solving this enigma unsolves each listed one in the scene
                                    // and re-enables its collider; e.g. solving A with {B} listed
                                    // makes B solvable again.
                                    triggToDisable.GetComponent<EnigmaComponent>().trigger = false;
                                    triggToDisable.GetComponent<EnigmaComponent>().firstActivation = false;
                                    if (triggToDisable.GetComponent<Collider2D>() != null)
                                    {
                                        triggToDisable.GetComponent<Collider2D>().enabled = true;
                                    }
                                }
                                // The deletion runs even when the object is not in the scene, so
                                // saved state of enigmas elsewhere is cleared too.
                                gameDataManager.DeleteEnigma(trigName);
                            }
                        }

                        if (disableEnigmaIfCompleted)
                        {
                            SetCollider2DEnabled(false);
                        }

                    }
						
                }
                else
                {

                    trigger = true;
                    firstActivation = true;

                    if (!dontSave)
                        gameDataManager.UpdateEnigma(gameObject.name);

                    if (nomsTriggerToDisable != null)
                    {
                        foreach (string trigName in nomsTriggerToDisable)
                        {
                            GameObject triggToDisable = GameObject.Find(trigName);
                            if (triggToDisable != null)
                            {
                                // Unlike the prerequisite branch, this branch does not re-enable
                                // the listed enigma's collider.
                                triggToDisable.GetComponent<EnigmaComponent>().trigger = false;
                                triggToDisable.GetComponent<EnigmaComponent>().firstActivation = false;
                            }
                            gameDataManager.DeleteEnigma(trigName);
                        }
                    }

                    if (disableEnigmaIfCompleted)
                    {
                        SetCollider2DEnabled(false);
                    }

                }

            }

        }

        /// <summary>
        /// Starts at true in "all" mode and turns false on any missing name, or starts at false in
        /// "any" mode and turns true on any present name. Prereqs {A,B} with only A saved give
        /// false in all mode and true in any mode. An empty list gives true in all mode and false
        /// in any mode.
        /// </summary>
        public bool verifTrigg ()
        {
            bool isTriggOk;
            if (!activeEnigmaIfOneTriggerOk)
            {
                isTriggOk = true;
            }
            else
            {
                isTriggOk = false;
            }

            GameSingleton instance = GameSingleton.Instance;
            GameDataManager gameDataManager = null;
            if (instance != null)
            {
                gameDataManager = instance.GameDataManager;
            }
            else
            {
                isTriggOk = false;
            }

            // nomsTriggerPrereq must not be null here.
            for (int i = 0; i < nomsTriggerPrereq.Length; i++)
            {
                if (!activeEnigmaIfOneTriggerOk)
                {
                    if (!gameDataManager.Enigmas.Contains(nomsTriggerPrereq[i]))
                    {
                        isTriggOk = false;
                    }
                }
                else
                {
                    if (gameDataManager.Enigmas.Contains(nomsTriggerPrereq[i]))
                    {
                        isTriggOk = true;
                    }
                }
            }

            return isTriggOk;
        }

    }

}
