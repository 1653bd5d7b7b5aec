/*
 * Runs a music box puzzle. The player picks up to four buttons; each one fills the first free slot
 * of currentCodeTab and shows that slot's number. When the joined slots equal code and the
 * prerequisite enigmas are recorded, minigameOk is set. PlayMusic disables the buttons, and
 * LateUpdate plays one clip per slot in order, with pauses for "07" and "15", while the wheel
 * spins; at the end it sets musicOk and re-enables the buttons. Update then triggers the enigma
 * and quits if minigameOk is set, and otherwise clears musicOk. Background music is stopped while
 * the wheel is active and resumed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Goetia
{
    public class MiniGameMusicBoxCOmponent : MiniGameCodeOrder
    {
        public string musicPath;
        private AudioSource Audio;
        public bool musicOk;
        public bool musicGo;
        public bool minigameOk;
        public string[] currentCodeTab;
        public Canvas c;
        private int idx;
        public GameObject wheel;
        private bool musicStop = false;
        /// <summary>
        /// timerBlank is the pause length in seconds and timer counts up toward it. Both start at
        /// 3, so the first check in LateUpdate does not wait.
        /// </summary>
        private float timerBlank = 3.0f, timer = 3.0f;

        private float Volume
        {
            get
            {
                // Read each time a clip starts, so a change to the ambient volume applies from the
                // next clip on.
                return MusicSingleton.AmbiantVolume;
            }
        }

        // Use this for initialization
        public override void Start()
        {
            musicStop = false;
            Audio = this.GetComponent<AudioSource>();
            c.worldCamera = Camera.main;
            base.Start();
            // Four slots. Matching compares joined strings, so code must be the four button names
            // written end to end.
            currentCodeTab = new string[4];
        }

        void OnDestroy()
        {
            // Resumes background music only if this instance stopped it.
            if (musicStop)
                MusicSingleton.Instance.Resume();
        }
        // Update is called once per frame
        public override void Update()
        {
            base.Update();
            // On the first frame the wheel is active, background music is stopped once.
            if (wheel.activeInHierarchy && !musicStop)
            {
                musicStop = true;
                MusicSingleton.Instance.Stop();
            }
            // musicOk is set only by LateUpdate after a full playback. Playback ends the game only
            // when the correct sequence is selected; otherwise the flag is cleared on the next
            // frame.
            if (minigameOk && musicOk)
            {
                enigma.GetComponent<EnigmaComponent>().activTrigg();
                quit();
            }
            else if (!minigameOk && musicOk)
            {

                musicOk = false;
            }
        }

        void LateUpdate()
        {
            if (musicGo)
            {
                // The first slot is played at once, without waiting for the pause check.
                if (idx == 0)
                {
                    // "07" and "15" play no clip. They set timer to 0, so the next slot waits
                    // timerBlank (3 s) before starting.
                    if (currentCodeTab[idx] != "07" && currentCodeTab[idx] != "15")
                    {
                        Audio.clip = (AudioClip)Resources.Load(musicPath + currentCodeTab[idx], typeof(AudioClip));
                        Audio.Play();
                        Audio.volume = Volume;
                    }
                    else timer = 0.0f;
                    idx += 1;
                }
                // Moves to the next slot when the current clip has ended and the pause has run
                // out. timer is not reset after a normal clip, so after a pause the remaining
                // clips follow each other directly.
                if (!Audio.isPlaying && timerBlank <= timer)
                {
                    // Playback stops at the first empty slot or the end of the array: {"03", null,
                    // "05", null} plays only "03".
                    if (idx < currentCodeTab.Length && currentCodeTab[idx] != null)
                    {
                        if (currentCodeTab[idx] != "07" && currentCodeTab[idx] != "15")
                        {
                            Audio.clip = (AudioClip)Resources.Load(musicPath + currentCodeTab[idx], typeof(AudioClip));
                            Audio.Play();
                            Audio.volume = Volume;
                        }
                        else timer = 0.0f;
                        idx += 1;
                    }
                    else
                    {
                        // When the sequence is over, musicOk is set for Update to handle.
                        musicGo = false;
                        musicOk = true;
                        foreach (GameObject b in buttons)
                        {
                            if (b != null)
                            {
                                ButtonComponent bc = b.GetComponent<ButtonComponent>();
                                if (bc != null)
                                {
                                    bc.disableButton = false;
                                }
                            }
                        }
                    }
                }
                else timer += Time.deltaTime;
                // The wheel turns at 2 degrees per second while music plays.
                this.wheel.transform.Rotate(Vector3.forward * Time.deltaTime * 2.0f);
            }
        }

        public override void checkCode(string newButtonName)
        {
            if (!minigameOk)
            {
                // Compares string lengths, not slot counts: while the joined names are shorter
                // than code there is room for another button.
                if (this.codeToString().Length < code.Length)
                {
                    if (!contains(newButtonName))
                    {
                        // insertAtGoodIndex fails only when all four slots are full; the button is
                        // then shown as unchecked again.
                        if (!this.insertAtGoodIndex(newButtonName))
                        {
                            GameObject.Find(newButtonName).GetComponent<ButtonComponent>().unCheck();
                        }
                    }
                    else
                    {
                        // Pressing a selected button removes it and leaves a gap. With slots A, B,
                        // C and B removed, the next pick takes slot 2.
                        deleteCode(newButtonName);
                    }
                    // Checked after every change. A missing prerequisite enigma sets minigameOk
                    // back to false.
                    if (this.codeToString().Length == code.Length && this.codeToString() == code)
                    {
                        minigameOk = true;
                        // Test Enigmas Prerec
                        if (enigmasPrerec != null)
                        {
                            GameDataManager gm = GameSingleton.Instance.GameDataManager;
                            foreach (string enigmaPrerec in enigmasPrerec)
                            {
                                if (!gm.Enigmas.Contains(enigmaPrerec))
                                    minigameOk = false;
                            }
                        }
                    }
                }
                else
                {
                    // When the selection is full, new buttons are rejected but selected ones can
                    // still be removed.
                    if (!contains(newButtonName))
                    {
                        GameObject.Find(newButtonName).GetComponent<ButtonComponent>().unCheck();
                    }
                    else
                    {
                        deleteCode(newButtonName);
                    }

                }
            }
            else
            {
                // After the puzzle is solved, removing any selected button makes it unsolved
                // again.
                if (!contains(newButtonName))
                {
                    GameObject.Find(newButtonName).GetComponent<ButtonComponent>().unCheck();
                }
                else
                {
                    deleteCode(newButtonName);
                    minigameOk = false;

                }
            }
        }

        public bool contains(string code)
        {
            foreach (string v in currentCodeTab)
            {
                if (v == code)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Fills the first empty slot and labels the button with that slot's number, counted from
        /// 1.
        /// </summary>
        public bool insertAtGoodIndex(string code)
        {
            for (int i = 0; i < currentCodeTab.Length; i++)
            {
                if (currentCodeTab[i] == null)
                {
                    currentCodeTab[i] = code;
                    GameObject.Find(code).GetComponentInChildren<Text>().text = (i + 1).ToString();
                    return true;
                }
            }
            return false;
        }
        public bool deleteCode(string code)
        {
            for (int i = 0; i < currentCodeTab.Length; i++)
            {
                if (currentCodeTab[i] == code)
                {
                    currentCodeTab[i] = null;
                    // Clears the label set by insertAtGoodIndex.
                    GameObject.Find(code).GetComponentInChildren<Text>().text = string.Empty;
                    return true;
                }
            }
            return false;
        }

        public void resetCode()
        {
            // Only the array is replaced; button labels and button states are left as they are.
            currentCodeTab = new string[4];
        }

        public string codeToString()
        {
            // Empty slots are skipped, so gaps close up: {"03", null, "05", null} gives "0305".
            string temp = string.Empty;
            for (int i = 0; i < currentCodeTab.Length; i++)
            {
                if (currentCodeTab[i] != null) temp += currentCodeTab[i];
            }
            return temp;
        }
        public void PlayMusic(string newButtonName)
        {
            // Playback restarts from slot 0, and the buttons stay disabled until LateUpdate
            // reaches the end.
            idx = 0;
            this.musicGo = true;
            foreach (GameObject b in buttons)
            {
                if (b != null)
                {
                    ButtonComponent bc = b.GetComponent<ButtonComponent>();
                    if (bc != null)
                    {
                        bc.disableButton = true;
                    }
                }
            }
        }
    }
}
