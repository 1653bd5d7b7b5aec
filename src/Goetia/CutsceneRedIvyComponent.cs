/*
 * Plays the red-ivy cutscene once per save. Start reads the saved cutscene list and either builds
 * a four-step state table or, for a scene already played, hides the skeleton and disables the
 * script. Once the enigma fires, Update locks scrolling, calls enableDisable(0) and hands each
 * later frame to doCutscene. doCutscene first eases the camera until the player is within 0.05
 * units of initPosition. It then follows the animator through the table, and at the end gives
 * control back, saves the scene as played and turns itself off.
 */
using Goetia;
using System.Collections.Generic;
using UnityEngine;

namespace Goetia
{
    /// <summary>
    /// Manage the cutscene executing with animator with a method called from a external script (eg. Animation Travelling)
    /// </summary>
    public class CutsceneRedIvyComponent : CutSceneMalphas
    {
        // Use this for initialization
        void Start()
        {
            GameSingleton gs = GameSingleton.Instance;
            manager = null;
            if (gs != null)
            {
                manager = gs.GameDataManager;
            }
            List<string> cutscenes = manager.CutScenes;

            // This is a substring match on the GameObject's name, so any saved name that contains
            // it marks the scene as played.
            foreach (string cutName in cutscenes)
            {
                if (cutName.Contains(this.name))
                {
                    isTrigger = true;
                }
            }

            indiceEtatCour = -1;

            portalToEnable = new List<BoxCollider2D>();

            if (!isTrigger)
            {
                // Four entries in playing order. Only index 2 carries a string key array.
                states = new CutSceneObject[4];
                states[0] = new CutSceneObject("wait", "go");
                states[1] = new CutSceneObject("cutscene");
                states[2] = new CutSceneObject("Text1", "OkText1", new string[1] { "04_09_caverne_ivy-left_(after-puzzle)_cutscene" });
                states[3] = new CutSceneObject("end", "END");

                player = GameObject.FindGameObjectWithTag("Player");
            }
            else
            {
                // For an already played scene, the animator is stopped and the skeleton is set to
                // its hide animation. Disabling the script means Update never runs, but the enigma
                // lookup below still executes.
                animatorObject.GetComponent<Animator>().enabled = false;
                GetComponent<SkeletonAnimation>().AnimationName = "hide";
                this.enabled = false;
            }

            // The last Enigma-tagged object whose name contains enigmaPrereq supplies enigma.
            GameObject[] enigmaObjects = GameObject.FindGameObjectsWithTag("Enigma");
            foreach (GameObject obj in enigmaObjects)
            {
                if (obj.name.Contains(enigmaPrereq))
                {
                    enigma = obj.GetComponent<EnigmaComponent>();
                }
            }
        }

        /// <summary>
        /// Until go is set, this waits for the enigma to trigger while no message box is open.
        /// After that, doCutscene runs every frame until the scene ends.
        /// </summary>
        void Update()
        {
            if (go)
            {
                doCutscene();
            }
            else
            {
                GameObject messageBox = GameObject.FindGameObjectWithTag("MessageBox");
                if (enigma.trigger && messageBox == null)
                {
                    // go is never cleared in this class, so this setup runs at most once per
                    // scene.
                    go = true;
                    // anim is fetched only here, and doCutscene relies on it from its setup step
                    // onward.
                    anim = animatorObject.GetComponent<Animator>();

                    DisabledPlayer(initPosition);
                    Utils.enableDisableScrolling(true, this.gameObject.GetHashCode().ToString());
                    messBox = this.gameObject.GetComponent<MessageBoxComponent>();
                    portalToEnable = new List<BoxCollider2D>();
                    objectsToEnable = new List<Collider2D>();
                    enableDisable(0);
                    startBlackBar();
                }
            }
        }

        /// <summary>
        /// Runs each frame after go is set. While isInitPosition is false, it only moves the
        /// camera. After that, indiceEtatCour drives three phases: -1 is setup, 0 to 3 follow the
        /// animator, and 4 (states.Length) tears down.
        /// </summary>
        protected override void doCutscene()
        {
            if (isInitPosition)
            {

                CheckUiIsOn();
                GhostieComponent ghostie = player.GetComponent<GhostieComponent>();

                // In the setup frame, player control is locked under this object's hash key,
                // unpossessing is blocked, the Ghostie gets Astar true with no locked target, and
                // the cutscene controller is swapped onto the animator. The index reaches 0 in the
                // same frame.
                if (indiceEtatCour == -1)
                {
                    Utils.enableDisablePlayerControl(true, this.gameObject.GetHashCode().ToString());
                    player.GetComponent<PossessorComponent>().unpossessDisabled = true;
                    ghostie.Astar = true;
                    ghostie.isTargetLocked = false;
                    anim.runtimeAnimatorController = animCutScene;
                    indiceEtatCour++;
                }
                else if (indiceEtatCour >= states.Length)
                {
                    // This branch runs once the index passes the last entry, at 4 here. The
                    // player's position is read first and written back last, so the player ends
                    // where it stood when this branch began.
                    indiceMessCour = 0;
                    Vector3 posPlayer = player.transform.position;
                    Utils.enableDisablePlayerControl(false, this.gameObject.GetHashCode().ToString());
                    player.GetComponent<PossessorComponent>().unpossessDisabled = false;
                    isTrigger = true;

                    // Saving this GameObject's name is what lets Start recognise the scene on
                    // later loads and skip it.
                    manager.UpdateCutScene(this.name);
                    Utils.enableDisableScrolling(false, this.gameObject.GetHashCode().ToString());
                    enableDisable(1);
                    stopBlackBar();

                    player.transform.position = posPlayer;
                    // The scene is over: Update stops, as for a scene already seen.
                    this.enabled = false;
                }
                else
                {
                    // While the animator's layer 0 is in the state this entry names, dialogue is
                    // shown and the frame ends without advancing. In any other frame, the index
                    // moves on by one and the message index resets, so an entry whose state is not
                    // playing when checked is passed over.
                    if (states[indiceEtatCour] != null)
                    {
                        if (anim.GetCurrentAnimatorStateInfo(0).IsName(states[indiceEtatCour].NomEtat))
                        {
                            afficheDial();

                            return;
                        }
                    }
                    if (indiceEtatCour < states.Length)
                    {
                        indiceEtatCour++;
                        indiceMessCour = 0;
                    }
                }

            }
            else
            {
                // The player vector is used only for its length. The camera then moves a fortieth
                // of its remaining gap to initPositionCam each frame; for example, 4 units away
                // gives a 0.1 step, so it slows as it nears and never overshoots.
                Vector3 direction = initPosition - player.transform.position;
                float playerDistance = 0;
                playerDistance = direction.magnitude;
                direction.Normalize();

                direction = initPositionCam - Camera.main.transform.position;
                float camDistance = direction.magnitude;
                direction.Normalize();
                Vector3 newCamPosition = Camera.main.transform.position + direction * camDistance / 40;
                Camera.main.transform.position = newCamPosition;
                // Only the player's distance ends the travel: once it drops below 0.05, the camera
                // stops being moved wherever it is.
                if (playerDistance < 0.05)
                {
                    isInitPosition = true;
                }
            }
        }
    }
}
