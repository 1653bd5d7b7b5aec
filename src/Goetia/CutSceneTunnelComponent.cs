/*
 * Plays a one-time cutscene in which a priest prefab is spawned and animated, once a named enigma
 * is solved and no message box is open. Start checks saved data to see whether the scene already
 * played and finds the enigma that gates it. Update then polls that gate. When it opens, Update
 * spawns the priest and changes the player's GhostieComponent settings. One frame later it walks
 * the states array, showing dialogue while the priest's animator is in each named state. At the
 * end it records the scene in GameDataManager, destroys the priest and the camera's Animator, and
 * gives control back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Goetia
{
public class CutSceneTunnelComponent : CutSceneComponent
    {
        /// <summary>
        /// Controller put on the priest's Animator in the first running frame; its state names are
        /// what the states array is matched against.
        /// </summary>
        public RuntimeAnimatorController animCutScene;

        /// <summary>
        /// Substring matched against the names of Enigma-tagged objects, and looked up in
        /// GameDataManager.Enigmas when no such object exists in the scene.
        /// </summary>
        public string enigmaPrereq;

        /// <summary>
        /// Instantiated when the gate opens and destroyed when the cutscene ends.
        /// </summary>
        public GameObject priestPrefab;

        /// <summary>
        /// Copied to the spawned priest's AnimatorTravellingComponent.cameraEndPosition right after
        /// spawning.
        /// </summary>
        public Vector3 CameraFinAnimPos;

        /// <summary>
        /// Raised when the gate opens; from then on Update runs the cutscene instead of polling the
        /// enigma.
        /// </summary>
        private bool go;

        /// <summary>
        /// True once the scene has played, either earlier in this session or according to saved
        /// data; while true, Update does nothing.
        /// </summary>
        private bool isTrigger;

        private EnigmaComponent enigma;

        private GameDataManager manager;

        /// <summary>
        /// Set on the frame after go, so initialisation happens two frames after the priest is
        /// spawned.
        /// </summary>
        private bool isInitPosition;

        private GameObject priest;

        private Animator animCamera;

        /// <summary>
        /// Gate flag, set from the enigma's trigger or from saved enigma data; go is only raised
        /// while it is true.
        /// </summary>
        private bool enigmaOk;

        void Start()
        {
            // instance gameDataManager
            this.manager = GameSingleton.Instance.GameDataManager;

            // check if cutscene already played
            List<string> cuts = manager.CutScenes;
            // Any saved entry that merely contains this object's name counts as played, so a name
            // such as "Tunnel" also matches an entry "Tunnel2".
            foreach (string cut in cuts)
            {
                if (cut.Contains(this.name))
                {
                    this.isTrigger = true;
                }
            }

            // -1 marks the scene as not yet initialised; the first running frame sets up control
            // and the animator, then moves the index to 0.
            this.indiceEtatCour = -1;

            this.portalToEnable = new List<BoxCollider2D>();

            if (!this.isTrigger)
            {
                // Two entries: the priest's animation state with no message, then End carrying the
                // END key.
                states = new CutSceneObject[2];
                states[0] = new CutSceneObject("priestTunnel1", null, null);
                states[1] = new CutSceneObject("End", "END", null);

                // The player is only looked up for an unplayed scene, and Update only reaches the
                // code that uses it in that case.
                this.player = GameObject.FindGameObjectWithTag("Player");
            }
            // get enigam prereq
            GameObject[] enigmes = GameObject.FindGameObjectsWithTag("Enigma");
            foreach (GameObject enigmeGameObject in enigmes)
            {
                // If several object names match, the last one found wins.
                if (enigmeGameObject.name.Contains(this.enigmaPrereq))
                {
                    this.enigma = enigmeGameObject.GetComponent<EnigmaComponent>();
                }
            }
           
            // No enigma object in the scene but the prerequisite is recorded as solved, so the
            // gate is open from the first frame.
            if (this.enigma == null && this.manager.Enigmas.Contains(this.enigmaPrereq))
            {
                this.enigmaOk = true;
            }
        }
        

        void Update()
        {

            if (!this.isTrigger)
            {
            
                if (this.go == true)
                {
                    // to be activated after the first frame
                    if (this.isInitPosition)
                    {
                        // check if ui is off - if not, cancel cutscene
                        this.CheckUiIsOn();

                        GhostieComponent pnj = this.player.GetComponent<GhostieComponent>();

                        // initalisation on the first frame
                        if (this.indiceEtatCour == -1)
                        {
                            // disable player control
                            Utils.enableDisablePlayerControl(true, this.gameObject.GetHashCode().ToString());

                            // Disable possession and Astar (?) move trigerring
                            this.player.GetComponent<PossessorComponent>().unpossessDisabled = true;
                            pnj.Astar = true;
                            pnj.isTargetLocked = false;

                            // play the animation
                            anim = this.priest.GetComponent<Animator>();
                            anim.runtimeAnimatorController = this.animCutScene;
                            this.indiceEtatCour++;
                        }
                        // end of the cutscene
                        else if (this.indiceEtatCour >= this.states.Length)
                        {
                            this.indiceMessCour = 0;
                            // Setting this first stops Update from entering this branch again on
                            // later frames.
                            this.isTrigger = true;

                            // update game manager data -> cutscene done
                            manager.UpdateCutScene(this.name);
                            Utils.enableDisableScrolling(false, this.gameObject.GetHashCode().ToString());

                            UnityEngine.Object.Destroy(this.priest);
                            UnityEngine.Object.Destroy(Camera.main.GetComponent<Animator>());

                            this.enableDisable(1); // reactive les triggers qu'il faut ! sinon ento qui respwan pas :(

                            this.stopBlackBar();
                            // give control back to the player
                            Utils.enableDisablePlayerControl(false, this.gameObject.GetHashCode().ToString());

                            this.player.GetComponent<PossessorComponent>().unpossessDisabled = false;
                        }
                        // actual cutscene
                        else
                        {
                            // animation not yet launched
                            if (this.states[this.indiceEtatCour] != null)
                            {
                                // While the animator's layer-0 state carries this entry's name,
                                // afficheDial runs every frame. As soon as the animator is in any
                                // other state, the index moves on by one and the message index
                                // returns to 0.
                                if (this.anim.GetCurrentAnimatorStateInfo(0).IsName(this.states[this.indiceEtatCour].NomEtat))
                                {
                                    this.afficheDial();
                                }
                                else if (this.indiceEtatCour < this.states.Length)
                                {
                                    this.indiceEtatCour++;
                                    this.indiceMessCour = 0;
                                }
                            }
                            else if (this.indiceEtatCour < this.states.Length)
                            {
                                this.indiceEtatCour++;
                                this.indiceMessCour = 0;
                            }
                        }
                    }
                    else
                    {
                        this.isInitPosition = true;
                    }
                }
                else
                {
                    // Checked every frame until the gate opens; an open message box holds the
                    // start back even when the enigma is solved.
                    GameObject messBox = GameObject.FindGameObjectWithTag("MessageBox");
                    if (this.enigma != null && this.enigma.trigger)
                    {
                        this.enigmaOk = true;
                    }

                    if (this.enigmaOk && messBox == null)
                    {
                        this.go = true;
                        this.priest = UnityEngine.Object.Instantiate(this.priestPrefab);
                        this.priest.GetComponent<AnimatorTravellingComponent>().cameraEndPosition = this.CameraFinAnimPos;
                        // Only the Animator component is added here; its controller is assigned on
                        // the first running frame.
                        this.anim = this.priest.AddComponent<Animator>();

                        GhostieComponent ghostie = this.player.GetComponent<GhostieComponent>();
                        ghostie.Astar = false; // prise de controle de l'IA
                        ghostie.isTargetLocked = true;
                        ghostie.distArret = 0;

                        // Scrolling and player control are switched on and off with the same key,
                        // this GameObject's hash code as a string.
                        Utils.enableDisableScrolling(true, this.gameObject.GetHashCode().ToString());

                        this.messBox = this.gameObject.GetComponent<MessageBoxComponent>();

                        this.portalToEnable = new List<BoxCollider2D>();
                        this.objectsToEnable = new List<Collider2D>();

                        this.enableDisable(0);
                        this.startBlackBar();
                    }
                }
            }
        }
    }
}
