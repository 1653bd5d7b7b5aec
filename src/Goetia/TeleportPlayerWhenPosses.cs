/*
 * Sends the player to levelToTp after they possess an object named like this one. Each frame,
 * while enigma is unsolved and the loaded scene isn't levelToTp, it checks the player's
 * PossessorComponent, optionally waiting for enigmaToWait to be solved. On a match it plays
 * musicToPlay, makes this object non-kinematic, moves secondObjectToTeleport's saved data to the
 * target level, stops that live object saving itself, and switches to waiting. While waiting, once
 * more than 1.5 seconds have passed and no message box exists, it calls OnPortalClick with this
 * object's name and re-enables scrolling.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Goetia
{
    public class TeleportPlayerWhenPosses : MonoBehaviour
    {
        public string levelToTp;
        public string enigma;
        public string musicToPlay;
        public bool waitEnigmaToTeleport = false;
        public string enigmaToWait;
        public string secondObjectToTeleport;

        private GameObject player;
        private GameSingleton sg;
        private bool waiting = false;
        /// <summary>
        /// Seconds spent waiting; it only grows once waiting is set.
        /// </summary>
        private float t = 0;

        void Start()
        {
            t = 0;
            waiting = false;
            this.player = GameObject.FindWithTag("Player");
            this.sg = GameObject.Find("LevelHelper").GetComponent<GameSingleton>();
        }

        void Update()
        {
            if (waiting)
            {
                t += Time.deltaTime;
                GameObject messageBox = GameObject.FindWithTag("MessageBox");
                if (t > 1.5f && messageBox == null)
                {
                    GameSingleton.Instance.OnPortalClick(gameObject.name, levelToTp);
                    GameSingleton.Instance.disableScrolling = false;
                }
            }
            else
            {
                if (!this.sg.GameDataManager.Enigmas.Contains(this.enigma))
                {
                    PosessibleComponent posessed = this.player.GetComponent<PossessorComponent>().Possessed;

                    if (Application.loadedLevelName != levelToTp && posessed != null)
                    {
                        // && binds tighter than ||, so this passes when no wait is required or
                        // enigmaToWait is already solved.
                        if (!waitEnigmaToTeleport || waitEnigmaToTeleport && this.sg.GameDataManager.Enigmas.Contains(this.enigmaToWait))
                        {
                            // Compared by name, so any possessed object sharing this object's name
                            // counts.
                            if (posessed.gameObject.name == this.gameObject.name)
                            {
                                if (musicToPlay != string.Empty)
                                {
                                    GameObject.Find("SoundManager").GetComponent<MusicSingleton>().playEventMusic(musicToPlay);
                                }
                                this.GetComponent<GoetiaComponent>().isKinematic = false;


                                if (secondObjectToTeleport != string.Empty && this.sg.GameDataManager.ObjectExist(secondObjectToTeleport))
                                {
                                    BaseObjectData so = this.sg.GameDataManager.getObject(secondObjectToTeleport);
                                    // Saved data moves only when its isPossessible string is "1";
                                    // the live object's save flags are cleared either way.
                                    if (so.isPossessible == "1")
                                    {
                                        so.currentLevel = levelToTp;
                                        List<BaseObjectData> objectToMove = new List<BaseObjectData>();
                                        objectToMove.Add(so);
                                        this.sg.GameDataManager.UpdateObjects(objectToMove);
                                    }

                                    GameObject secondObjectGameObject = GameObject.Find(secondObjectToTeleport);
                                    if (secondObjectGameObject != null)
                                    {
                                        secondObjectGameObject.GetComponent<GoetiaComponent>().saveObject = false;
                                        secondObjectGameObject.GetComponent<GoetiaComponent>().savePhysics = false;
                                        secondObjectGameObject.GetComponent<GoetiaComponent>().saveTransform = false;
                                    }
                                }
                                // Once set, Update runs only the waiting branch.
                                this.waiting = true;
                            }
                        }
                    }
                }
            }
        }
    }
}
