/*
 * Plays the first Haborym cutscene, with a cat, a snake and a woman, by following an animator
 * through a 51-step state table. Start matches cutsceneName against the saved cutscene list. For a
 * scene already played it skips the table and enables CutsceneHaborim2Controller on the same
 * object. Update waits for the prerequisite enigma, locks control and eases the camera until the
 * player reaches initPosition. It then places each step's dialogue at the character named in the
 * state name. The public change* methods set each skeleton's animation name, loop flag or time
 * scale for outside callers.
 */
using Goetia;
using System.Collections.Generic;
using UnityEngine;

namespace Goetia
{
    /// <summary>
    /// Manage the cutscene executing with animator with a method called from a external script (eg. Animation Travelling)
    /// </summary>
    public class cutSceneHaborim1Controller : CutSceneComponent
    {
        /// <summary>
        /// Besides being driven by the change* methods, these skeletons supply the position and tag
        /// for dialogue in states whose names contain Cat, Snake, Woman or All.
        /// </summary>
        public SkeletonAnimation cat;
        public SkeletonAnimation snake;
        public SkeletonAnimation woman;
        /// <summary>
        /// Assigned to animatorObject's Animator at the setup step, which starts the table's
        /// sequence.
        /// </summary>
        public RuntimeAnimatorController animCutScene;
        /// <summary>
        /// The travel ends when the player is within 0.05 units of this point. DisabledPlayer also
        /// receives it when the scene starts.
        /// </summary>
        public Vector3 initPosition;
        /// <summary>
        /// The camera moves toward this point during the travel, but reaching it is not required to
        /// end the travel.
        /// </summary>
        public Vector3 initPositionCam;
        /// <summary>
        /// Start matches it as a substring of Enigma object names. When none match, Update instead
        /// looks for it as an entry in the saved enigma list.
        /// </summary>
        public string enigmaPrereq;
        public GameObject animatorObject;
        /// <summary>
        /// This key is both matched against and saved to the cutscene list, in place of the
        /// GameObject's name.
        /// </summary>
        public string cutsceneName;

        protected bool go;

        /// <summary>
        /// True for a scene already played or once playback ends. Update then does nothing.
        /// </summary>
        protected bool isTrigger;
        protected EnigmaComponent enigma;
        protected GameDataManager manager;

        protected bool isInitPosition;

        // Use this for initialization
        void Start()
        {
            manager = GameSingleton.Instance.GameDataManager;
            List<string> cutscenes = manager.CutScenes;

            // Substring match on cutsceneName. On a match the follow-up controller is enabled
            // here, and the else branch below enables it again.
            foreach (string cutName in cutscenes)
            {
                if (cutName.Contains(cutsceneName))
                {
                    isTrigger = true;
                    GetComponent<CutsceneHaborim2Controller>().enabled = true;

                }
            }

            indiceEtatCour = -1;

            portalToEnable = new List<BoxCollider2D>();

            if (!isTrigger)
            {
                // Entries are in playing order, mostly a Start, Speak and End state per speaker,
                // with Text entries between them. The speaking and Text entries carry string key
                // arrays, and the last entry at index 50 has three keys.
                states = new CutSceneObject[51];
                states[0] = new CutSceneObject("Awake");
                states[1] = new CutSceneObject("Snake1Start");
                states[2] = new CutSceneObject("Snake1Speak", "okSnake1", new string[1] { "01_38_cabinet-of-curiosities_Haborym1.1-snake" });
                states[3] = new CutSceneObject("Snake1End");
                states[4] = new CutSceneObject("Cat1Start");
                states[5] = new CutSceneObject("Cat1Speak", "okCat1", new string[1] { "01_38_cabinet-of-curiosities_Haborym1.2-cat" });
                states[6] = new CutSceneObject("Cat1End");
                states[7] = new CutSceneObject("Woman1Start");
                states[8] = new CutSceneObject("Woman1Speak", "okWoman1", new string[1] { "01_38_cabinet-of-curiosities_Haborym1.3-woman" });
                states[9] = new CutSceneObject("Woman1End");
                states[10] = new CutSceneObject("Text1", "okText1", new string[2] { "01_38_cabinet-of-curiosities_Haborym3", "01_38_cabinet-of-curiosities_Haborym3.1" });
                states[11] = new CutSceneObject("Cat2Start");
                states[12] = new CutSceneObject("Cat2Speak", "okCat2", new string[1] { "01_38_cabinet-of-curiosities_Haborym4.1-cat" });
                states[13] = new CutSceneObject("Cat2End");
                states[14] = new CutSceneObject("Woman2Start");
                states[15] = new CutSceneObject("Woman2Speak", "okWoman2", new string[1] { "01_38_cabinet-of-curiosities_Haborym4.2-woman" });
                states[16] = new CutSceneObject("Woman2End");
                states[17] = new CutSceneObject("Snake2Start");
                states[18] = new CutSceneObject("Snake2Speak", "okSnake2", new string[1] { "01_38_cabinet-of-curiosities_Haborym4.3-snake" });
                states[19] = new CutSceneObject("Snake2End");
                states[20] = new CutSceneObject("Text2", "okText2", new string[1] { "01_38_cabinet-of-curiosities_Haborym5" });
                states[21] = new CutSceneObject("Woman3Start");
                states[22] = new CutSceneObject("Woman3Speak", "okWoman3", new string[1] { "01_38_cabinet-of-curiosities_Haborym6.1-woman" });
                states[23] = new CutSceneObject("Woman3End");
                states[24] = new CutSceneObject("Cat3Start");
                states[25] = new CutSceneObject("Cat3Speak", "okCat3", new string[1] { "01_38_cabinet-of-curiosities_Haborym6.2-cat" });
                states[26] = new CutSceneObject("Cat3End");
                states[27] = new CutSceneObject("Snake3Start");
                states[28] = new CutSceneObject("Snake3Speak", "okSnake3", new string[1] { "01_38_cabinet-of-curiosities_Haborym6.3-snake" });
                states[29] = new CutSceneObject("Snake3End");
                states[30] = new CutSceneObject("Text3", "okText3", new string[1] { "01_38_cabinet-of-curiosities_Haborym7" });
                states[31] = new CutSceneObject("Snake4Start");
                states[32] = new CutSceneObject("Snake4Speak", "okSnake4", new string[1] { "01_38_cabinet-of-curiosities_Haborym8.1-snake" });
                states[33] = new CutSceneObject("Snake4End");
                states[34] = new CutSceneObject("All1Start");
                states[35] = new CutSceneObject("All1Speak", "okAll1", new string[1] { "01_38_cabinet-of-curiosities_Haborym8.2-all" });
                states[36] = new CutSceneObject("All1End");
                states[37] = new CutSceneObject("Text4", "okText4", new string[1] { "01_38_cabinet-of-curiosities_Haborym10" });
                states[38] = new CutSceneObject("All2Start");
                states[39] = new CutSceneObject("All2Speak", "okAll2", new string[1] { "01_38_cabinet-of-curiosities_Haborym12.1-all" });
                states[40] = new CutSceneObject("All2End");
                states[41] = new CutSceneObject("Cat4Start");
                states[42] = new CutSceneObject("Cat4Speak", "okCat4", new string[1] { "01_38_cabinet-of-curiosities_Haborym12.2-cat" });
                states[43] = new CutSceneObject("Cat4End");
                states[44] = new CutSceneObject("Woman4Start");
                states[45] = new CutSceneObject("Woman4Speak", "okWoman4", new string[1] { "01_38_cabinet-of-curiosities_Haborym12.3-woman" });
                states[46] = new CutSceneObject("Woman4End");
                states[47] = new CutSceneObject("Snake5Start");
                states[48] = new CutSceneObject("Snake5Speak", "okSnake5", new string[1] { "01_38_cabinet-of-curiosities_Haborym12.2-snake" });
                states[49] = new CutSceneObject("Snake5End");
                states[50] = new CutSceneObject("Text5", "END", new string[3] { "01_38_cabinet-of-curiosities_Haborym13", "01_38_cabinet-of-curiosities_Haborym14", "01_38_cabinet-of-curiosities_Haborym15" });
                player = GameObject.FindGameObjectWithTag("Player");
            }
            else
            {
                // A scene already played goes straight to the follow-up controller; no table or
                // player reference is set.
                GetComponent<CutsceneHaborim2Controller>().enabled = true;
            }

            // If no Enigma name contains enigmaPrereq, enigma stays null and Update uses the
            // saved-list start condition.
            GameObject[] enigmaObjects = GameObject.FindGameObjectsWithTag("Enigma");
            foreach (GameObject obj in enigmaObjects)
            {
                if (obj.name.Contains(enigmaPrereq))
                {
                    enigma = obj.GetComponent<EnigmaComponent>();

                }
            }
        }

        protected virtual void Update()
        {
            // Once isTrigger is set, all work is skipped, so a finished scene costs only this
            // check per frame.
            if (!isTrigger)
            {
                if (go)
                {
                    if (isInitPosition)
                    {
                        CheckUiIsOn();
                        GhostieComponent ghostie = player.GetComponent<GhostieComponent>();

                        // In the setup frame, control is locked under this object's hash key,
                        // unpossessing is blocked, the Ghostie gets Astar true and no locked
                        // target, and the controller swap starts the animation. The index moves to
                        // 0 in the same frame.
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
                            // This branch runs when the index reaches 51. The player is detached
                            // from any parent, its position is saved, and it is written back after
                            // the other teardown calls.
                            indiceMessCour = 0;
                            player.transform.parent = null;
                            Vector3 posPlayer = player.transform.position;
                            Utils.enableDisablePlayerControl(false, this.gameObject.GetHashCode().ToString());
                            player.GetComponent<PossessorComponent>().unpossessDisabled = false;
                            // The script stays enabled; isTrigger alone stops further work from
                            // the next frame.
                            isTrigger = true;
                            manager.UpdateCutScene(cutsceneName);
                            Utils.enableDisableScrolling(false, this.gameObject.GetHashCode().ToString());

                            enableDisable(1);
                            stopBlackBar();
                            // Hands over to the follow-up controller, just as Start does for a
                            // scene already played.
                            GetComponent<CutsceneHaborim2Controller>().enabled = true;

                            player.transform.position = posPlayer;
                            // A fixed enigma key is also recorded through the LevelHelper object's
                            // GameSingleton. Both lookups are null-checked, so without the helper
                            // or its component this step is skipped.
                            GameObject levelHelper = GameObject.Find("LevelHelper");
                            if (levelHelper != null)
                            {
                                GameSingleton gs = levelHelper.GetComponent<GameSingleton>();
                                if (gs != null)
                                {
                                    gs.GameDataManager.UpdateEnigma("01_38_CABINET-OF-CURIOSITIES-J-");
                                }
                            }
                        }
                        else
                        {
                            if (states[indiceEtatCour] != null)
                            {
                                // While the animator is in this entry's state, the dialogue
                                // position comes from the first name found, checked in the order
                                // Cat, Snake, Woman, All. All uses the woman's position and tag,
                                // and any other state, such as Text1, uses plain afficheDial. For
                                // example, Snake2Speak contains no Cat and so goes to the snake.
                                if (anim.GetCurrentAnimatorStateInfo(0).IsName(states[indiceEtatCour].NomEtat))
                                {
                                    if (states[indiceEtatCour].NomEtat.Contains("Cat"))
                                    {
                                        afficheDial(cat.transform.position, cat.tag);
                                    }
                                    else if (states[indiceEtatCour].NomEtat.Contains("Snake"))
                                    {
                                        afficheDial(snake.transform.position, snake.tag);
                                    }
                                    else if (states[indiceEtatCour].NomEtat.Contains("Woman"))
                                    {
                                        afficheDial(woman.transform.position, woman.tag);
                                    }
                                    else if (states[indiceEtatCour].NomEtat.Contains("All"))
                                    {
                                        afficheDial(woman.transform.position, woman.tag);
                                    }
                                    else
                                    {
                                        afficheDial();
                                    }

                                    return;
                                }
                            }
                            // When the animator is not in this entry's state, the index moves on
                            // by one and the message index resets. An entry whose state is not
                            // playing when checked is passed over the same way.
                            if (indiceEtatCour < states.Length)
                            {
                                indiceEtatCour++;
                                indiceMessCour = 0;
                            }
                        }

                    }
                    else
                    {
                        // The player vector is used only for its length. The camera closes a
                        // fortieth of its gap to initPositionCam per frame; for example, 8 units
                        // gives a 0.2 step.
                        Vector3 direction = initPosition - player.transform.position;
                        float playerDistance = 0;
                        playerDistance = direction.magnitude;
                        direction.Normalize();

                        direction = initPositionCam - Camera.main.transform.position;
                        float camDistance = direction.magnitude;
                        direction.Normalize();
                        Vector3 newCamPosition = Camera.main.transform.position + direction * camDistance / 40;
                        Camera.main.transform.position = newCamPosition;
                        // Only the player's distance ends the travel, once it is below 0.05.
                        if (playerDistance < 0.05)
                        {
                            isInitPosition = true;
                        }
                    }
                }
                else
                {
                    // The scene can start only while no message box and no action bar exist.
                    GameObject messageBox = GameObject.FindGameObjectWithTag("MessageBox");
                    GameObject actionBar = GameObject.FindGameObjectWithTag("ActionBar");
                    // There are two start paths. With an enigma object found, it must be triggered
                    // and on its first activation. With none found, enigmaPrereq must already be
                    // in the saved enigma list. Both paths do the same setup, which sets go so
                    // that it runs once.
                    if (enigma != null && enigma.trigger && enigma.firstActivation && messageBox == null && actionBar == null)
                    {
                        go = true;
                        anim = animatorObject.GetComponent<Animator>();

                        DisabledPlayer(initPosition);
                        Utils.enableDisableScrolling(true, this.gameObject.GetHashCode().ToString());
                        messBox = this.gameObject.GetComponent<MessageBoxComponent>();
                        portalToEnable = new List<BoxCollider2D>();
                        objectsToEnable = new List<Collider2D>();
                        startBlackBar();
                        enableDisable(0);
                    }
                    else if (enigma == null && manager.Enigmas.Contains(enigmaPrereq) && messageBox == null && actionBar == null)
                    {
                        go = true;
                        anim = animatorObject.GetComponent<Animator>();

                        DisabledPlayer(initPosition);
                        Utils.enableDisableScrolling(true, this.gameObject.GetHashCode().ToString());
                        messBox = this.gameObject.GetComponent<MessageBoxComponent>();
                        portalToEnable = new List<BoxCollider2D>();
                        objectsToEnable = new List<Collider2D>();
                        startBlackBar();
                        enableDisable(0);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the cat skeleton's animation by name. changeAnimationSnake and changeAnimationWoman
        /// do the same for their skeletons.
        /// </summary>
        public void changeAnimationCat(string name)
        {
            cat.AnimationName = name;
        }

        /// <summary>
        /// Takes an int: 1 turns looping on, and any other value, such as 0 or 2, turns it off.
        /// </summary>
        public void changeLoopCat(int loop)
        {
            if (loop == 1)
            {
                cat.loop = true;
            }
            else
            {
                cat.loop = false;
            }
        }

        public void changeAnimationSnake(string name)
        {
            snake.AnimationName = name;
        }

        /// <summary>
        /// Sets the snake skeleton's playback speed multiplier. The woman and cat versions below do
        /// the same for their skeletons.
        /// </summary>
        public void changeTimeScaleSnake(float t)
        {
            snake.timeScale = t;
        }

        public void changeTimeScaleWoman(float t)
        {
            woman.timeScale = t;
        }

        public void changeTimeScaleCat(float t)
        {
            cat.timeScale = t;
        }

        /// <summary>
        /// Same rule as changeLoopCat: only 1 turns looping on.
        /// </summary>
        public void changeLoopSnake(int loop)
        {
            if (loop == 1)
            {
                snake.loop = true;
            }
            else
            {
                snake.loop = false;
            }
        }

        public void changeAnimationWoman(string name)
        {
            woman.AnimationName = name;
        }

        /// <summary>
        /// Same rule as the other loop setters: only 1 turns looping on.
        /// </summary>
        public void changeLoopWoman(int loop)
        {
            if (loop == 1)
            {
                woman.loop = true;
            }
            else
            {
                woman.loop = false;
            }
        }
    }
}
