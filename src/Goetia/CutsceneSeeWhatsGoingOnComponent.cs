/*
 * Sends the player to another level to watch an enigma take effect, then returns to the starting
 * level. Once EnigmaName is in the saved enigma list, the object survives a level load and
 * switches to levelToSee. There it locks scrolling and control and moves the player to a fixed
 * position. It calls activTrigg on EnigmaToActivate after two seconds, and after five it loads
 * initialLevel and destroys itself.
 */
using Goetia;
using System.Collections.Generic;
using UnityEngine;

namespace Goetia
{
    public class CutsceneSeeWhatsGoingOnComponent : CutSceneComponent
    {
        public string EnigmaName;
        public string EnigmaToActivate;
        public string levelToSee;
        public string initialLevel;
        private bool isLaunch = false;
        private GameDataManager gdm;
        /// <summary>
        /// timer stays at 0 until the target level is reached and then counts seconds spent there.
        /// </summary>
        private float timer = 0;
        // Use this for initialization
        void Start()
        {
            gdm = GameSingleton.Instance.GameDataManager;
            // When EnigmaToActivate is already recorded, there is nothing left to show, so this
            // object removes itself, and gets no Update before it is gone.
            if (gdm.Enigmas.Contains(EnigmaToActivate))
            {
                Destroy(this.gameObject);
                this.enabled = false;
            }
            portalToEnable = new List<BoxCollider2D>();
            objectsToEnable = new List<Collider2D>();
        }

        void Update()
        {
            if (!isLaunch)
            {
                if (gdm.Enigmas.Contains(EnigmaName))
                {
                    isLaunch = true;
                    launchCutscene();
                }
            }
            else
            {
                // The first frame inside levelToSee does the setup and makes timer positive, which
                // moves every later frame into the counting branch.
                if (timer <= 0)
                {
                    // Checked every frame, so the setup waits until the load started by
                    // launchCutscene has finished.
                    if (Application.loadedLevelName == levelToSee)
                    {
                        enableDisable(0);
                        Utils.enableDisableScrolling(true, this.gameObject.GetHashCode().ToString());
                        Utils.enableDisablePlayerControl(true, this.gameObject.GetHashCode().ToString());
                        GameObject.FindGameObjectWithTag("Player").transform.position = new Vector3(99, 99, 99);
                        timer += Time.deltaTime;
                    }
                }
                else
                {
                    // After five seconds the game returns to initialLevel, and this object, kept
                    // alive across loads, is destroyed.
                    if (timer > 5)
                    {
                        GameObject.Find("LevelHelper").GetComponent<GameSingleton>().GoToLevel(initialLevel);
                        Destroy(gameObject);
                    }
                    else
                    {
                        // Runs on every frame with timer between 2 and 5, so activTrigg is called
                        // on each of those frames.
                        if (timer > 2)
                        {
                            GameObject.Find(EnigmaToActivate).GetComponent<EnigmaComponent>().activTrigg();

                        }
                    }
                    timer += Time.deltaTime;
                }
            }
        }

        public void launchCutscene()
        {
            // Keeping the object across the load is what lets this Update run in levelToSee.
            DontDestroyOnLoad(this.gameObject);
            GameObject.Find("LevelHelper").GetComponent<GameSingleton>().GoToLevel(levelToSee);
        }
    }
}
