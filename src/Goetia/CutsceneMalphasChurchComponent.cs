/*
 * Runs a Malphas cutscene in a church when the player's sprite enters this object's 2D trigger.
 * Start restores the played flag from saved data, finds Malphas by tag, and builds 11 states.
 * OnTriggerEnter2D starts the scene by parenting the player to the AnimCutSceneMalphas object and
 * disabling colliders. Update then calls the inherited doCutscene every frame until the scene
 * marks itself played.
 */
using UnityEngine;

namespace Goetia
{

    public class CutsceneMalphasChurchComponent : CutSceneMalphas
    {
        void Start()
        {
            // instance gameDataManager
            this.manager = GameSingleton.Instance.GameDataManager;

            // check if cutscene already played
            System.Collections.Generic.List<string> cuts = this.manager.CutScenes;

            // Malphas is looked up whether or not the scene has played.
            this.Malphas = GameObject.FindWithTag("Malphas");

            foreach (string cut in cuts)
            {
                // Matching is by substring, so a saved entry that merely contains this object's
                // name also marks it as played.
                if (cut.Contains(this.name))
                {
                    this.isTrigger = true;
                }
            }

            this.indiceEtatCour = -1;

            this.portalToEnable = new System.Collections.Generic.List<BoxCollider2D>();

            if (!this.isTrigger)
            {
                // Entries named Malphas… carry Malphas lines and Text… entries carry other
                // dialogue; Outro has no message, and End carries the END key.
                this.states = new CutSceneObject[11];
                this.states[0] = new CutSceneObject("IntroChurch", null, null);
                this.states[1] = new CutSceneObject("Malphas1", "OkMalphas1", new string[] { "02_08_rdc-tour_Malphas1" });
                this.states[2] = new CutSceneObject("Text1", "OkText1", new string[] { "02_08_rdc-tour_Malphas2" });

                this.states[3] = new CutSceneObject("Malphas2", "OkMalphas2", new string[] { "02_08_rdc-tour_Malphas3", "02_08_rdc-tour_Malphas3.1" });
                this.states[4] = new CutSceneObject("Text2", "OkText2", new string[] { "02_08_rdc-tour_Malphas4" });

                this.states[5] = new CutSceneObject("Malphas3", "OkMalphas3", new string[] { "02_08_rdc-tour_Malphas5", "02_08_rdc-tour_Malphas5.1" });
                this.states[6] = new CutSceneObject("Text3", "OkText3", new string[] { "02_08_rdc-tour_Malphas6" });

                this.states[7] = new CutSceneObject("Malphas4", "OkMalphas4", new string[] { "02_08_rdc-tour_Malphas7" });
                this.states[8] = new CutSceneObject("Outro", null, null);

                this.states[9] = new CutSceneObject("Text4", "OkText4", new string[] { "02_08_rdc-tour_Malphas8" });

                this.states[10] = new CutSceneObject("End", "END", null);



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

        void Update()
        {
            // Both flags are needed: go is raised only by the trigger, and isTrigger stops the
            // scene once it has played.
            if (!this.isTrigger && this.go)
            {
                this.doCutscene();
            }
        }

        void OnTriggerEnter2D(Collider2D other)
        {

            // isTrigger stops a second entry from restarting a scene that has already played, and
            // go one that is still playing.
            if (other.tag == "PlayerSprite" && (!this.isTrigger) && (!this.go))
            {

                this.go = true;
                // The animator comes from animatorObject, and the controller is set on it later by
                // doCutscene.
                this.anim = this.animatorObject.GetComponent<Animator>();

                this.DisabledPlayer(this.initPosition);
                // While parented, the player follows that object's transform as the cutscene
                // animation moves it.
                this.player.transform.parent = GameObject.Find("AnimCutSceneMalphas").transform;

                Utils.enableDisableScrolling(true, this.gameObject.GetHashCode().ToString());

                this.messBox = this.gameObject.GetComponent<MessageBoxComponent>();
                this.portalToEnable = new System.Collections.Generic.List<BoxCollider2D>();
                this.objectsToEnable = new System.Collections.Generic.List<Collider2D>();
                this.enableDisable(0);
                this.startBlackBar();
            }
        }

    }
}
