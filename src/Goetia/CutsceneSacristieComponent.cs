/*
 * Plays a one-time sacristy cutscene built around a priest spawned from a prefab. Start builds a
 * two-step table unless the scene name is already saved, then finds the gating enigma by exact
 * name. Update does nothing once isTrigger is set. Otherwise it waits for that enigma and for
 * enableDisable(0) to succeed, then spawns the priest and eases the camera to initPosition. It
 * then follows the priest's animator through the table before restoring control and saving the
 * scene.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Goetia
{
    ///<summary>
    ///Juste pour la cutscène du prêtre qui sort.
    ///</summary>
    public class CutsceneSacristieComponent : CutSceneComponent
    {
        /// <summary>
        /// This controller is assigned to the spawned priest's Animator at the setup step, which
        /// starts the priest's cutscene animation.
        /// </summary>
        public RuntimeAnimatorController animCutScene;
        /// <summary>
        /// This is the camera target of the opening travel, not a player position. The travel can
        /// overwrite its x or y with the value returned by ReboundCamera.
        /// </summary>
        public Vector3 initPosition;
        /// <summary>
        /// Compared with Enigma object names by exact equality, unlike the substring match used for
        /// cutscene names.
        /// </summary>
        public string enigmaPrereq;
        public GameObject priestPrefab;
        /// <summary>
        /// Copied to the priest's AnimatorTravellingComponent as cameraEndPosition at the moment
        /// the priest is spawned.
        /// </summary>
        public Vector3 CameraFinAnimPos;
        protected bool go;
        /// <summary>
        /// Set in Start for a scene already played, or at the end of playback. While it is true,
        /// Update skips all work, so the end does not need to disable the script.
        /// </summary>
        protected bool isTrigger;
        protected EnigmaComponent enigma;
        protected GameDataManager manager;

        protected bool isInitPosition;

        /// <summary>
        /// Null until the cutscene starts; created by Instantiate in Update.
        /// </summary>
        protected GameObject priest;

        protected Animator animCamera;

        // Use this for initialization
        void Start()
        {
            manager = GameSingleton.Instance.GameDataManager;
            List<string> cutscenes = manager.CutScenes;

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
                states = new CutSceneObject[2];
                states[0] = new CutSceneObject("priestSacristie1");
                states[1] = new CutSceneObject("End", "END");

                player = GameObject.FindGameObjectWithTag("Player");

            }



            GameObject[] enigmaObjects = GameObject.FindGameObjectsWithTag("Enigma");
            foreach (GameObject obj in enigmaObjects)
            {
                // If several Enigma objects carry this exact name, the last one found is used.
                if (obj.name == enigmaPrereq)
                {
                    enigma = obj.GetComponent<EnigmaComponent>();

                }
            }
        }

        void Update()
        {
            if (!isTrigger)
            {
                if (go)
                {
                    if (isInitPosition)
                    {
                        CheckUiIsOn();
                        GhostieComponent ghostie = player.GetComponent<GhostieComponent>();

                        if (indiceEtatCour == -1)
                        {
                            Utils.enableDisablePlayerControl(true, this.gameObject.GetHashCode().ToString());
                            player.GetComponent<PossessorComponent>().unpossessDisabled = true;
                            ghostie.Astar = true;
                            ghostie.isTargetLocked = false;

                            // The priest's Animator was added at spawn without a controller, so
                            // the animation begins only here, after the camera travel.
                            anim = priest.GetComponent<Animator>();
                            anim.runtimeAnimatorController = animCutScene;
                            indiceEtatCour++;
                        }
                        else if (indiceEtatCour >= states.Length)
                        {
                            indiceMessCour = 0;
                            // Setting isTrigger makes Update idle from the next frame on.
                            isTrigger = true;

                            manager.UpdateCutScene(this.name);
                            Utils.enableDisableScrolling(false, this.gameObject.GetHashCode().ToString());
                            // Destroys whatever Animator the main camera carries at this point,
                            // before the view goes back to normal scrolling.
                            Destroy(Camera.main.GetComponent<Animator>());
                            enableDisable(1);
                            stopBlackBar();
                            Utils.enableDisablePlayerControl(false, this.gameObject.GetHashCode().ToString());
                            player.GetComponent<PossessorComponent>().unpossessDisabled = false;
                        }
                        else
                        {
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
                        // distance is measured before this frame's move, and the step is a
                        // fortieth of it; for example, 2 units gives a 0.05 step.
                        Vector3 direction = initPosition - Camera.main.transform.position;
                        float distance = 0;
                        distance = direction.magnitude;
                        direction.Normalize();
                        Vector3 newCamPosition = Camera.main.transform.position + direction * distance / 40;
                        // Each axis of the rebounded position is compared separately. Where one
                        // differs, both this frame's camera position and initPosition take the
                        // rebounded value, so later frames aim at the corrected point.
                        Vector3 reboundCam = ReboundCameraTravelling.ReboundCamera(newCamPosition);
                        if (reboundCam.x != newCamPosition.x)
                        {
                            newCamPosition = new Vector3(reboundCam.x, newCamPosition.y, newCamPosition.z);
                            this.initPosition = new Vector3(reboundCam.x, initPosition.y, initPosition.z);
                        }
                        if (reboundCam.y != newCamPosition.y)
                        {
                            newCamPosition = new Vector3(newCamPosition.x, reboundCam.y, newCamPosition.z);
                            this.initPosition = new Vector3(initPosition.x, reboundCam.y, initPosition.z);
                        }
                        Camera.main.transform.position = newCamPosition;
                        // Because distance is the gap before the move, the travel ends on the
                        // first frame that starts less than 0.05 units from the target.
                        if (distance < 0.05)
                        {
                            isInitPosition = true;
                        }
                    }
                }
                else
                {
                    GameObject messageBox = GameObject.FindGameObjectWithTag("MessageBox");
                    if (enigma.trigger && messageBox == null)
                    {
                        portalToEnable = new List<BoxCollider2D>();
                        objectsToEnable = new List<Collider2D>();
                        // enableDisable's result gates the start. If it returns false, go stays
                        // false, and the check repeats on the next frame with fresh lists.
                        go = enableDisable(0);

                        if (go)
                        {
                            priest = Instantiate(priestPrefab);
                            priest.GetComponent<AnimatorTravellingComponent>().cameraEndPosition = CameraFinAnimPos;
                            // The new Animator has no controller until the setup step assigns
                            // animCutScene.
                            anim = priest.AddComponent<Animator>();

                            GhostieComponent ghostie = player.GetComponent<GhostieComponent>();
                            // During the camera travel the Ghostie has Astar off, its target
                            // locked and distArret at 0. The setup step later turns Astar on and
                            // unlocks the target.
                            ghostie.Astar = false;
                            ghostie.isTargetLocked = true;
                            ghostie.distArret = 0;
                            Utils.enableDisableScrolling(true, this.gameObject.GetHashCode().ToString());
                            messBox = this.gameObject.GetComponent<MessageBoxComponent>();
                            startBlackBar();
                        }
                    }
                }
            }
        }
    }
}
