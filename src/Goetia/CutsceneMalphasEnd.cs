/*
 * Plays the final Malphas cutscene in one of two versions, then fades out the music and moves to
 * the credits. Start builds a good-ending and a bad-ending state list. Update waits until no
 * message box is open and GameDataManager.Enigmas holds one of two prerequisite names, then picks
 * the matching list, controller and achievement. doCutscene first pans the camera toward
 * initPositionCam until the player is within 0.05 units of initPosition. It then runs the states
 * with Malphas-positioned dialogue. At the end it optionally saves the scene and starts the
 * GoToCredit coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Goetia
{
    public class CutsceneMalphasEnd : CutSceneMalphas
    {

        /// <summary>
        /// Replaces animCutScene when the bad ending is chosen, so the init step puts this
        /// controller on the animator.
        /// </summary>
        public RuntimeAnimatorController animCutSceneBad;
        /// <summary>
        /// Enigma name that selects the bad ending; it is only checked if enigmaPrereq is absent.
        /// </summary>
        public string enigmaPrereqBad;
        /// <summary>
        /// Public, but Start overwrites it with a new 24-entry list whenever the scene has not
        /// played.
        /// </summary>
        public CutSceneObject[] statesBad;
        /// <summary>
        /// Also overwritten in Start, with 21 entries; the chosen list is copied into states when
        /// the scene starts.
        /// </summary>
        public CutSceneObject[] statesGood;

        /// <summary>
        /// Assigned to achievementUnlocked only on the bad path.
        /// </summary>
        public Achievement badEndingAchievement;

        void Start()
        {
            // instance gameDataManager
            this.manager = GameSingleton.Instance.GameDataManager;
            // check if cutscene already played
            List<string> cuts = manager.CutScenes;

            this.Malphas = GameObject.FindWithTag("Malphas");

            // Substring match: any saved entry containing this object's name marks the scene as
            // played and leaves both lists unbuilt.
            foreach (string cut in cuts)
            {
                if (cut.Contains(this.name))
                {
                    this.isTrigger = true;
                }
            }

            this.indiceEtatCour = -1;
            this.portalToEnable = new List<BoxCollider2D>();

            if (!this.isTrigger)
            {
                // Entries alternate Malphas… and Text… lines. MalphasLaugh8 uses the laughing
                // dialogue mode, Text14 has no message, and the last entry carries END.
                this.statesBad = new CutSceneObject[24];
                this.statesBad[0] = new CutSceneObject("Intro", null, null);

                this.statesBad[1] = new CutSceneObject("Malphas1", "OkMalphas1", new string[] { "06_03_crypt_cutscene_if(badending)_Malphas1" });
                this.statesBad[2] = new CutSceneObject("Text1", "OkText1", new string[] { "06_03_crypt_cutscene_if(badending)_Abigail2" });
                this.statesBad[3] = new CutSceneObject("Malphas2", "OkMalphas2", new string[] { "06_03_crypt_cutscene_if(badending)_Malphas3" });
                this.statesBad[4] = new CutSceneObject("Text2", "OkText2", new string[] { "06_03_crypt_cutscene_if(badending)_Abigail4" });
                this.statesBad[5] = new CutSceneObject("Malphas3", "OkMalphas3", new string[] { "06_03_crypt_cutscene_if(badending)_Malphas5", "06_03_crypt_cutscene_if(badending)_Malphas6" });
                this.statesBad[6] = new CutSceneObject("Text3", "OkText3", new string[] { "06_03_crypt_cutscene_if(badending)_Abigail7" });
                this.statesBad[7] = new CutSceneObject("Malphas4", "OkMalphas4", new string[] { "06_03_crypt_cutscene_if(badending)_Malphas8", "06_03_crypt_cutscene_if(badending)_Malphas9" });
                this.statesBad[8] = new CutSceneObject("Text4", "OkText4", new string[] { "06_03_crypt_cutscene_if(badending)_Abigail10" });
                this.statesBad[9] = new CutSceneObject("Malphas5", "OkMalphas5", new string[] { "06_03_crypt_cutscene_if(badending)_Malphas11" });
                this.statesBad[10] = new CutSceneObject("Text5", "OkText5", new string[] { "06_03_crypt_cutscene_if(badending)_Abigail12" });
                this.statesBad[11] = new CutSceneObject("Malphas6", "OkMalphas6", new string[] { "06_03_crypt_cutscene_if(badending)_Malphas13", "06_03_crypt_cutscene_if(badending)_Malphas14" });
                this.statesBad[12] = new CutSceneObject("Text6", "OkText6", new string[] { "06_03_crypt_cutscene_if(badending)_Abigail15" });
                this.statesBad[13] = new CutSceneObject("Malphas7", "OkMalphas7", new string[] { "06_03_crypt_cutscene_if(badending)_Malphas16" });
                this.statesBad[14] = new CutSceneObject("Text7", "OkText7", new string[] { "06_03_crypt_cutscene_if(badending)_Abigail17" });
                this.statesBad[15] = new CutSceneObject("MalphasLaugh8", "OkMalphas8", new string[] { "06_03_crypt_cutscene_if(badending)_Malphas18" });
                this.statesBad[16] = new CutSceneObject("Text8", "OkText8", new string[] { "06_03_crypt_cutscene_if(badending)_Abigail19" });
                this.statesBad[17] = new CutSceneObject("Text9", "OkText9", new string[] { "06_03_crypt_cutscene_if(badending)_Abigail20" });
                this.statesBad[18] = new CutSceneObject("Text10", "OkText10", new string[] { "06_03_crypt_cutscene_if(badending)_Abigail21" });
                this.statesBad[19] = new CutSceneObject("Text11", "OkText11", new string[] { "06_03_crypt_cutscene_if(badending)_Abigail22" });
                this.statesBad[20] = new CutSceneObject("Text12", "OkText12", new string[] { "06_03_crypt_cutscene_if(badending)_Abigail23" });
                this.statesBad[21] = new CutSceneObject("Text13", "OkText13", new string[] { "06_03_crypt_cutscene_if(badending)_Abigail24" });
                this.statesBad[22] = new CutSceneObject("Text14", null, null);
                this.statesBad[23] = new CutSceneObject("Text15", "END", null);

                // Ends with Text11, which has no message, and end, which carries END; "outro" has
                // no message either.
                this.statesGood = new CutSceneObject[21];
                this.statesGood[0] = new CutSceneObject("Intro", null, null);

                this.statesGood[1] = new CutSceneObject("Malphas1", "OkMalphas1", new string[] { "06_03_crypt_cutscene_if(goodending)_Malphas1" });
                this.statesGood[2] = new CutSceneObject("Text1", "OkText1", new string[] { "06_03_crypt_cutscene_if(goodending)_Abigail2" });
                this.statesGood[3] = new CutSceneObject("Malphas2", "OkMalphas2", new string[] { "06_03_crypt_cutscene_if(goodending)_Malphas3" });
                this.statesGood[4] = new CutSceneObject("Text2", "OkText2", new string[] { "06_03_crypt_cutscene_if(goodending)_Abigail4" });
                this.statesGood[5] = new CutSceneObject("Malphas3", "OkMalphas3", new string[] { "06_03_crypt_cutscene_if(goodending)_Malphas5" });
                this.statesGood[6] = new CutSceneObject("Text3", "OkText3", new string[] { "06_03_crypt_cutscene_if(goodending)_Abigail6" });
                this.statesGood[7] = new CutSceneObject("Malphas4", "OkMalphas4", new string[] { "06_03_crypt_cutscene_if(goodending)_Malphas7", "06_03_crypt_cutscene_if(goodending)_Malphas8", "06_03_crypt_cutscene_if(goodending)_Malphas9" });
                this.statesGood[8] = new CutSceneObject("Text4", "OkText4", new string[] { "06_03_crypt_cutscene_if(goodending)_Abigail10" });
                this.statesGood[9] = new CutSceneObject("Malphas5", "OkMalphas5", new string[] { "06_03_crypt_cutscene_if(goodending)_Malphas11", "06_03_crypt_cutscene_if(goodending)_Malphas12" });
                this.statesGood[10] = new CutSceneObject("Text5", "OkText5", new string[] { "06_03_crypt_cutscene_if(goodending)_Abigail13" });
                this.statesGood[11] = new CutSceneObject("Malphas6", "OkMalphas6", new string[] { "06_03_crypt_cutscene_if(goodending)_Malphas14" });
                this.statesGood[12] = new CutSceneObject("Text6", "OkText6", new string[] { "06_03_crypt_cutscene_if(goodending)_Abigail15" });
                this.statesGood[13] = new CutSceneObject("Malphas7", "OkMalphas7", new string[] { "06_03_crypt_cutscene_if(goodending)_Malphas16", "06_03_crypt_cutscene_if(goodending)_Malphas17", "06_03_crypt_cutscene_if(goodending)_Malphas18", "06_03_crypt_cutscene_if(goodending)_Malphas19" });
                this.statesGood[14] = new CutSceneObject("Text7", "OkText7", new string[] { "06_03_crypt_cutscene_if(goodending)_Abigail20" });
                this.statesGood[15] = new CutSceneObject("outro", null, null);
                this.statesGood[16] = new CutSceneObject("Text8", "OkText8", new string[] { "06_03_crypt_cutscene_if(goodending)_Abigail22" });
                this.statesGood[17] = new CutSceneObject("Text9", "OkText9", new string[] { "06_03_crypt_cutscene_if(goodending)_Abigail23" });
                this.statesGood[18] = new CutSceneObject("Text10", "OkText10", new string[] { "06_03_crypt_cutscene_if(goodending)_Abigail24" });
                this.statesGood[19] = new CutSceneObject("Text11", null, null);
                this.statesGood[20] = new CutSceneObject("end", "END", null);

                this.player = GameObject.FindGameObjectWithTag("Player");
            }

        }

        /// <summary>
        /// Started by name from doCutscene, and runs across frames until the music is silent.
        /// </summary>
        private System.Collections.IEnumerator GoToCredit()
        {
            // If the volume is already 0, the fade is skipped and the music stops at once.
            while (MusicSingleton.Instance.Source.volume > 0)
            {
                // The volume is scaled to a 0-to-1 level against MusicVolume, lowered by a third
                // of the frame time, then scaled back, so a full-volume track fades in about 3
                // seconds. With MusicVolume 0.6 and a 0.1 s frame: (0.6 / 0.6 − 0.0333) × 0.6 ≈
                // 0.58.
                MusicSingleton.Instance.Source.volume = (MusicSingleton.Instance.Source.volume / MusicSingleton.MusicVolume - Time.deltaTime / 3) * MusicSingleton.MusicVolume;
                yield return null;
            }

            MusicSingleton.Instance.Source.Stop();
            // After stopping, the volume is put back to the configured level.
            MusicSingleton.Instance.Source.volume = MusicSingleton.MusicVolume;
            GameSingleton.Instance.goToCredit();

            yield return null;
        }


        /// <summary>
        /// Runs only after go is set by Update. Until isInitPosition is true, each frame only pans
        /// the camera. After that, it handles initialisation, dialogue per animator state, and the
        /// end, using the same index rules as the other Malphas cutscenes.
        /// </summary>
        protected override void doCutscene()
        {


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
                    pnj.Astar = true; // redonne la possibilité au joueur de controler le perso
                    pnj.isTargetLocked = false;

                    this.anim.runtimeAnimatorController = this.animCutScene;
                    this.indiceEtatCour++;
                }
                // end of the cutscene
                else if (this.indiceEtatCour >= this.states.Length)
                {
                    this.indiceMessCour = 0;
                    this.player.transform.parent = null;

                    Vector3 pos = this.player.transform.position;

                    Utils.enableDisablePlayerControl(false, this.gameObject.GetHashCode().ToString());

                    this.player.GetComponent<PossessorComponent>().unpossessDisabled = false;


                    this.isTrigger = true;

                    // update game manager data -> cutscene done
                    if (!this.dontSave)
                    {
                        this.manager.UpdateCutScene(this.name);
                    }
                    Utils.enableDisableScrolling(false, this.gameObject.GetHashCode().ToString());

                    this.player.transform.position = pos;
                    // The static flag is cleared before the credits coroutine starts.
                    CutSceneComponent.inCutscene = false;
                    // The coroutine runs on this component, so it needs this GameObject to stay
                    // active until the fade finishes.
                    this.StartCoroutine("GoToCredit");
                    this.finalizeCutscene();
                }
                // actual cutscene
                else
                {
                    // animation not yet launched
                    if (this.states[this.indiceEtatCour] != null)
                    {
                        if (this.anim.GetCurrentAnimatorStateInfo(0).IsName(this.states[this.indiceEtatCour].NomEtat))
                        {
                            // The MalphasLaugh test comes first because those names also contain
                            // "Malphas"; only the bad list's MalphasLaugh8 takes mode 1.
                            if (this.states[this.indiceEtatCour].NomEtat.Contains("MalphasLaugh"))
                            {
                                this.afficheDial(this.Malphas.transform.FindChild("DialogPosition").position, this.Malphas.tag, 1);
                            }
                            else if (this.states[this.indiceEtatCour].NomEtat.Contains("Malphas"))
                            {
                                this.afficheDial(this.Malphas.transform.FindChild("DialogPosition").position, this.Malphas.tag, 0);
                            }
                            else
                            {
                                this.afficheDial();
                            }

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

            // animation to go from player to center o screen
            else
            {
                // calculate the direction from character to malphas position (malphas position - Character position)
                Vector3 dir = (this.initPosition - this.player.transform.position);
                float distance = 0f;
                distance = dir.magnitude;
                dir.Normalize();

                Vector3 dir2 = (this.initPositionCam - Camera.main.transform.position);
                float distanceCam = dir2.magnitude;
                dir2.Normalize();

                // Each frame the camera covers 1/40 of its remaining gap. For example, 8 units
                // away it moves 0.2, then about 0.195, so the approach slows down and the pace
                // depends on frame rate.
                Vector3 newCamera = Camera.main.transform.position + dir2 * distanceCam / 40;

                Camera.main.transform.position = newCamera;

                // Camera position plays no part in this test; only the player being within 0.05
                // units of initPosition ends the approach.
                if (distance < 0.05)
                {
                    this.isInitPosition = true;
                }
            }
        }

        /// <summary>
        /// Polls every frame until the scene is marked played; while go is false it waits for a
        /// prerequisite and for no message box to be open.
        /// </summary>
        void Update()
        {
            if (!this.isTrigger)
            {

                if (this.go)
                {
                    this.doCutscene();
                }
                else
                {
                    GameObject messBox = GameObject.FindGameObjectWithTag("MessageBox");

                    List<string> enigmas = this.manager.Enigmas;
                    // The good prerequisite is tested first, so if both names are recorded, the
                    // good ending plays.
                    if (enigmas.Contains(this.enigmaPrereq) && messBox == null)
                    {
                        this.states = this.statesGood;

                        this.go = true;
                        this.anim = this.animatorObject.GetComponent<Animator>();

                        this.DisabledPlayer(this.initPosition);
                        this.player.transform.parent = GameObject.Find("AnimCutSceneMalphas").transform;

                        Utils.enableDisableScrolling(true, this.gameObject.GetHashCode().ToString());

                        this.messBox = this.gameObject.GetComponent<MessageBoxComponent>();
                        this.portalToEnable = new List<BoxCollider2D>();
                        this.objectsToEnable = new List<Collider2D>();
                        this.enableDisable(0);
                        this.startBlackBar();

                    }
                    else if (enigmas.Contains(this.enigmaPrereqBad) && messBox == null)
                    {
                        // Only this branch sets an achievement and swaps in the bad controller;
                        // the good branch keeps the inspector values.
                        this.achievementUnlocked = this.badEndingAchievement;
                        this.states = this.statesBad;

                        this.go = true;
                        this.animCutScene = this.animCutSceneBad;
                        this.anim = this.animatorObject.GetComponent<Animator>();

                        this.DisabledPlayer(this.initPosition);
                        this.player.transform.parent = GameObject.Find("AnimCutSceneMalphas").transform;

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
