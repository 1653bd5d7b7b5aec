/*
 * A Malphas intro cutscene that plays once when the player's sprite enters its trigger, then
 * destroys its own GameObject and activates another enigma's trigger. It reuses the church
 * component's Update, which calls the overridden doCutscene each frame while go is set and the
 * scene is not marked played. Start builds three states, or destroys the object if saved data
 * shows the scene has played. OnTriggerEnter2D parents the player to AnimCutSceneMalphas and
 * changes GhostieComponent settings. doCutscene initialises, plays the states and cleans up.
 */
using UnityEngine;

namespace Goetia
{
    public class CutsceneMalphasDinerIntro : CutsceneMalphasChurchComponent
    {

        /// <summary>
        /// Its activTrigg is called once, after the cutscene finishes.
        /// </summary>
        public EnigmaComponent enigmaToActivate;

        void Start()
        {
            // instance gameDataManager
            this.manager = GameSingleton.Instance.GameDataManager;
            // check if cutscene already played
            System.Collections.Generic.List<string> cuts = this.manager.CutScenes;

            this.Malphas = GameObject.FindWithTag("Malphas");

            foreach (string cut in cuts)
            {
                if (cut.Contains(this.name))
                {
                    this.isTrigger = true;
                    // Unity destroys the object at the end of the frame, so the rest of Start
                    // still runs.
                    Destroy(this.gameObject);
                }
            }

            this.indiceEtatCour = -1;

            this.portalToEnable = new System.Collections.Generic.List<BoxCollider2D>();

            if (!this.isTrigger)
            {
                // None of these state names contain Malphas, so afficheDial is always called
                // without a position here.
                this.states = new CutSceneObject[3];
                this.states[0] = new CutSceneObject("Intro", null, null);
                this.states[1] = new CutSceneObject("Text1", "OkText1", new string[] { "01_05_cage-escalier_PreIntroMalphas01" });

                this.states[2] = new CutSceneObject("End", "END", null);



                this.player = GameObject.FindGameObjectWithTag("Player");
            }

            // get enigam prereq
            GameObject[] enigmes = GameObject.FindGameObjectsWithTag("Enigma");
            foreach (GameObject enigmeGameObject in enigmes)
            {
                if (enigmeGameObject.name.Contains(this.enigmaPrereq))
                {
                    this.enigma = enigmeGameObject.GetComponent<EnigmaComponent>();
                }
            }
        }
        
        void OnTriggerEnter2D(Collider2D other)
        {

            if (other.tag == "PlayerSprite" && (!this.isTrigger) && (!this.go))
            {

                this.go = true;
                this.anim = this.animatorObject.GetComponent<Animator>();

                GhostieComponent pnj = this.player.GetComponent<GhostieComponent>();
                // Unlike the church version, DisabledPlayer is not called; only the
                // GhostieComponent fields are changed before parenting.
                pnj.Astar = false; // prise de controle de l'IA
                pnj.distArret = 0;
                this.player.transform.parent = GameObject.Find("AnimCutSceneMalphas").transform;
                

                Utils.enableDisableScrolling(true, this.gameObject.GetHashCode().ToString());

                this.messBox = this.gameObject.GetComponent<MessageBoxComponent>();
                this.portalToEnable = new System.Collections.Generic.List<BoxCollider2D>();
                this.objectsToEnable = new System.Collections.Generic.List<Collider2D>();
                this.enableDisable(0);
                this.startBlackBar();

                // Switching off this collider stops any further trigger entries from reaching the
                // handler.
                this.GetComponent<Collider2D>().enabled = false;
            }
        }

        /// <summary>
        /// No initial positioning step: initialisation runs on the first frame go is set. Each
        /// later frame either shows dialogue for the current state, advances the index, or finishes
        /// once the index reaches states.Length (3).
        /// </summary>
        protected override void doCutscene()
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

                // The position read just after unparenting is written back below, so whatever the
                // calls in between do to the player's position is undone.
                Vector3 pos = this.player.transform.position;
                
                Utils.enableDisablePlayerControl(false, this.gameObject.GetHashCode().ToString());

                this.player.GetComponent<PossessorComponent>().unpossessDisabled = false;
                

                this.isTrigger = true;

                // update game manager data -> cutscene done
                this.manager.UpdateCutScene(this.name);
                Utils.enableDisableScrolling(false, this.gameObject.GetHashCode().ToString());
                

                this.enableDisable(1); // reactive les triggers qu'il faut ! sinon ento qui respwan pas :(
                
                this.player.transform.position = pos;

                // Throws if enigmaToActivate is not assigned in the inspector; it must be set.
                this.enigmaToActivate.activTrigg();
                Destroy(this.gameObject);
            }
            // actual cutscene
            else
            {
                // animation not yet launched
                if (this.states[this.indiceEtatCour] != null)
                {
                    if (this.anim.GetCurrentAnimatorStateInfo(0).IsName(this.states[this.indiceEtatCour].NomEtat))
                    {
                        // The MalphasLaugh test must come first because those names also contain
                        // "Malphas". For example, "MalphasLaugh8" gets mode 1, "Malphas4" gets
                        // mode 0 at Malphas's DialogPosition child, and "Text1" gets the default
                        // call.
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
    }

}
