/*
 * Shows a sprite over the scene and hides it on click. show() starts a fade-in, disables the
 * object named exit and can play a sound loaded from Resources. At full alpha, the message box is
 * shown and a codex entry is recorded. A press and release on the sprite with no action bar or
 * message box open starts the fade-out, which then fires the enigmas and the after-close message.
 */
using UnityEngine;

namespace Goetia
{
    /*
     * Show a sprite : fade in and fade out on mouse click
     * */
    public class showSpriteComponent : MonoBehaviour
    {
        //text/message
        public string idMessAfterClose;

        //enigma
        public string enigmaName;
        private bool fadeIn, fadeOut, buttonDown;
        private EnigmaComponent enigma;
        public EnigmaComponent journalEnigma;

        //codex
        public string imgName;

        //sound
        public string soundPath;


        // Use this for initialization
        void Start()
        {
            // The enigma is looked up by object name only when enigmaName is not empty.
            if (enigmaName != string.Empty)
                this.enigma = GameObject.Find(enigmaName).GetComponent<EnigmaComponent>();
        }

        // Update is called once per frame
        void Update()
        {
            if (fadeIn)
            {
                GetComponent<Collider2D>().enabled = true;// fade the sprite
                Color c = GetComponent<SpriteRenderer>().color;
                // Alpha grows by the frame time, so a fade from 0 takes about one second.
                Color newColor = new Color(c.r, c.g, c.b, c.a + Time.deltaTime);
                GetComponent<SpriteRenderer>().color = newColor;
                if (GetComponent<SpriteRenderer>().color.a >= 1.0f) 
                {
                    if (GetComponent<MessageBoxComponent>().idMessage != string.Empty)
                        GetComponent<MessageBoxComponent>().Display();
                    
                    GetComponent<Collider2D>().enabled = true;

                    fadeIn = false;

                    // The codex is reached through the LevelHelper object, and nothing is recorded
                    // if that object or its GameSingleton is missing.
                    if (this.imgName != string.Empty)
                    {
                        GameObject levelHelper = GameObject.Find("LevelHelper");
                        if (levelHelper != null)
                        {
                            GameSingleton script = levelHelper.GetComponent<GameSingleton>();
                            GameDataManager gameData = null;
                            if (script != null)
                            {
                                gameData = script.GameDataManager;
                                gameData.UpdateCodex(this.imgName);
                            }
                        }
                    }
                }
            }
            if (fadeOut)
            {
                // fade the sprite
                Color c = GetComponent<SpriteRenderer>().color;
                Color newColor = new Color(c.r, c.g, c.b, c.a - Time.deltaTime);
                GetComponent<SpriteRenderer>().color = newColor;
                // Once alpha reaches 0 the fade ends. The collider is turned off so the hidden
                // sprite takes no more clicks until a later fade-in turns it back on.
                if (GetComponent<SpriteRenderer>().color.a <= 0.0f)
                {
                    fadeOut = false;
                    //activate enigma
                    if (this.enigma != null)
                        this.enigma.activTrigg();
                    GetComponent<Collider2D>().enabled = false;

                    if (this.idMessAfterClose != string.Empty)
                        GetComponent<MessageBoxComponent>().Display(string.Empty, this.idMessAfterClose);

                    if (this.journalEnigma != null)
                        this.journalEnigma.activTrigg();
                    
                }
            }
        }

        public void show()
        {
            this.fadeIn = true;
			GameObject exit = GameObject.Find ("exit");
			if (exit != null)
                exit.GetComponent<Collider2D>().enabled = false;

            // soundPath is a path under the sounds folder of Resources, loaded again on each show.
            if (this.soundPath != string.Empty)
            {
                GetComponent<AudioSource>().clip = (AudioClip)Resources.Load("sounds/" + this.soundPath, typeof(AudioClip));
                GetComponent<AudioSource>().Play();
            }
		}

		void OnMouseDown()
		{
            GameObject actionBar = GameObject.FindGameObjectWithTag("ActionBar");
            GameObject msgBox = GameObject.FindGameObjectWithTag("MessageBox");
            // OnMouseUp needs buttonDown to be set here, so only a press that began with no action
            // bar or message box open can start the fade-out.
            if (actionBar == null && msgBox == null)
            {
                this.buttonDown = true;
            }
		}

		void OnMouseUp()
		{
            GameObject actionBar = GameObject.FindGameObjectWithTag("ActionBar");
            GameObject msgBox = GameObject.FindGameObjectWithTag("MessageBox");
			// Releases during the fade-in are ignored, and buttonDown stays set until a later
			// release is accepted.
			if (!this.fadeIn && actionBar == null && msgBox == null)
			{	
                if (this.buttonDown)
                {
                    this.buttonDown = false;

                    this.fadeOut = true;

                    GameObject exit = GameObject.Find ("exit");
					if (exit != null)
                        exit.GetComponent<Collider2D>().enabled = true;
                    
                }
			}
		}
    }
}
