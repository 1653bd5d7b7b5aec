/*
 * Builds a code from pieces of input. Once the input matches finalCode, it plays the win clip,
 * triggers the object named enigmaName, and destroys itself after the clip ends. updateCode checks
 * input in order by prefix. updateCodeWithoutOrder only checks at full length that every
 * codeWithoutOrder piece is present. The first input of an attempt can keep the object across
 * scene loads and start a countdown. Update runs that countdown and, when it expires, plays the
 * fail clip, clears the input and fires the optional wrong-answer enigma. currentCode, finalCode
 * and enigmaName come from CodeObjectRuinComponent.
 */
using UnityEngine;
using Goetia;

namespace Goetia
{
    public class CodeObjectComponent : CodeObjectRuinComponent
    {
        public bool isTimed = true;
        public bool dontdestroy = true;
        public float countdown;
        public string pathSongWin;
        public string pathSongFail;
        public string pathSongTimer;
        public string[] codeWithoutOrder;
        public bool displayMessIfWrong;
        public string idMessageWrong;
        public bool oneCodePerTry;

        /// <summary>
        /// Set by the first input of an attempt when isTimed is true. Cleared on a win, on a
        /// timeout and on a wrong unordered attempt.
        /// </summary>
        private bool isCountdownStart;
        private float timer;
        
        private bool isDontDestroyed;
        /// <summary>
        /// Set on a win. Update destroys the object once the audio source falls silent, so the win
        /// clip plays out first.
        /// </summary>
        private bool destroy;
        protected AudioSource audioSource;

        /// <summary>
        /// When this is null, the timeout path looks the enigma up by enigmaToEnableIfWrongName
        /// instead, or records it in saved data if no such object is found.
        /// </summary>
        public EnigmaComponent enigmaToEnableIfWrong;
        public string enigmaToEnableIfWrongName;

        private void Start()
        {
            // The object removes itself when its enigma is already solved. It also does so when
            // another CodeObjectComponent has the same name, for example one kept alive by
            // DontDestroyOnLoad.
            Object[] codeObjects = FindObjectsOfType(typeof(CodeObjectComponent));

            if(GameSingleton.Instance.GameDataManager.Enigmas.Contains(enigmaName))
            {
                Destroy(gameObject);
            }

            for (int cpt = 0; cpt < codeObjects.Length; cpt++)
            {
                // GetHashCode tells this instance apart from the other objects that share its
                // name.
                if (codeObjects[cpt].name == name && codeObjects[cpt].GetHashCode() != GetHashCode())
                {
                    Destroy(gameObject);
                }
            }
            audioSource = GetComponent<AudioSource>();
        }
        // Update is called once per frame
        void Update()
        {
            // The timer only advances while it is below countdown. Reaching countdown runs the
            // fail branch once, which resets the timer and stops the countdown.
            if (isCountdownStart && isTimed && timer<countdown)
            {
                timer += Time.deltaTime;
                if (timer < countdown)
                {
                    // The looping timer clip is loaded and started only when nothing is playing,
                    // so it is not restarted every frame.
                    if (!audioSource.isPlaying)
                    {
                        audioSource.clip = (AudioClip)Resources.Load("sounds/" + pathSongTimer, typeof(AudioClip));
                        audioSource.loop = true;
                        audioSource.Play();
                    }
                }
                else if (timer >= countdown)
                {
                    // On timeout the attempt is lost. Emptying currentCode makes the next input
                    // start a fresh attempt and countdown.
                    timer = 0.0f;
                    isCountdownStart = false;
                    currentCode = string.Empty;
                    audioSource.clip = (AudioClip)Resources.Load("sounds/" + pathSongFail, typeof(AudioClip));
                    audioSource.loop = false;
                    audioSource.Play();
                    if (dontdestroy==true)
                    {
                        DontDestroyOnLoad(gameObject);
                        isDontDestroyed = true;
                    }
                    if(enigmaToEnableIfWrong!=null)
                    {
                        enigmaToEnableIfWrong.activTrigg();
                    }
                    else if (enigmaToEnableIfWrongName != string.Empty)
                    {
                        // GameObject.Find only returns active objects. When nothing is found, the
                        // enigma is written straight to saved data.
                        GameObject go = GameObject.Find(enigmaToEnableIfWrongName);
                        if (go != null)
                        {
                            go.GetComponent<EnigmaComponent>().activTrigg();
                        }
                        else
                        {
                            GameSingleton.Instance.GameDataManager.UpdateEnigma(enigmaToEnableIfWrongName);
                        }
                    }
                }
            }
            if (destroy == true && !GetComponent<AudioSource>().isPlaying)
                Destroy(gameObject);
        }

        /// <summary>
        /// Handles ordered input. Example with finalCode "123": inputs "1" and "2" give "12", a
        /// prefix, so nothing happens. A following "4" gives "124", which is not a prefix, so
        /// currentCode restarts as "4". If oneCodePerTry is set, "124" is kept instead and, being
        /// at full length, falls into the incorrect branch.
        /// </summary>
        public override void updateCode(string code)
        {
            // An empty currentCode marks the first input of an attempt.
            if (currentCode == string.Empty)
            {
                if (dontdestroy == true)
                {
                    DontDestroyOnLoad(gameObject);
                    isDontDestroyed = true;
                }
                if (isTimed == true)
                {
                    isCountdownStart = true;
                }
            }
            currentCode += code;
            if (!finalCode.StartsWith(currentCode) && !oneCodePerTry)
            {
                currentCode = code;
                if (enigmaToEnableIfWrong != null)
                {
                    enigmaToEnableIfWrong.activTrigg();
                }
            }
            //correct
            if (currentCode == finalCode)
            {
                audioSource.clip = (AudioClip)Resources.Load("sounds/" + pathSongWin, typeof(AudioClip));
                audioSource.loop =false;
                audioSource.Play();
                timer = 0.0f;
                isCountdownStart = false;
                GameObject.Find(enigmaName).GetComponent<EnigmaComponent>().activTrigg();
                destroy = true;
            }
            //incorrect
            else if (currentCode.Length >= finalCode.Length)
            {
                // Timer is set just under countdown, so once Update adds the next frame time or
                // so, the timed fail path runs. This only happens when isTimed is set and the
                // countdown has started. An untimed code clears the input here instead.
                timer = countdown - Time.deltaTime;
                if (!isTimed)
                    currentCode = string.Empty;
                if (enigmaToEnableIfWrong != null)
                {
                    enigmaToEnableIfWrong.activTrigg();
                }
            }
        }

        /// <summary>
        /// Handles unordered input. A win needs the length to equal finalCode's length and every
        /// codeWithoutOrder piece to appear somewhere in currentCode. Example with pieces "A" and
        /// "B" and finalCode "AB": entering "B" then "A" gives "BA", which has length 2 and holds
        /// both pieces, so it wins.
        /// </summary>
        public void updateCodeWithoutOrder(string code)
        {
            if (currentCode == string.Empty)
            {
                if (dontdestroy == true)
                {
                    DontDestroyOnLoad(gameObject);
                    isDontDestroyed = true;
                }
                if(isTimed==true)
                {
                    isCountdownStart = true;
                }
            }
            currentCode += code;
            
            // The check runs only when the length equals finalCode's length exactly.
            if (currentCode.Length == finalCode.Length)
            {
                bool isWin = true;
                foreach (string piece in codeWithoutOrder)
                {
                    if (!currentCode.Contains(piece))
                    {
                        isWin = false;
                        break;
                    }
                }
                if (isWin)
                {
                    audioSource.clip = (AudioClip)Resources.Load("sounds/" + pathSongWin, typeof(AudioClip));
                    audioSource.loop = false;
                    audioSource.Play();
                    timer = 0.0f;
                    isCountdownStart = false;
                    GameObject.Find(enigmaName).GetComponent<EnigmaComponent>().activTrigg();
                    destroy = true;
                    
                }
                else
                {
                    // The countdown stops here, and the next attempt's first input starts it
                    // afresh.
                    timer = 0.0f;
                    isCountdownStart = false;
                    if(displayMessIfWrong)
                    {
                        GetComponent<MessageBoxComponent>().Display(string.Empty,idMessageWrong);
                    }
                    currentCode = string.Empty;
                    if (enigmaToEnableIfWrong != null)
                    {
                        enigmaToEnableIfWrong.activTrigg();
                    }
                }
            }
        }
    }
}
