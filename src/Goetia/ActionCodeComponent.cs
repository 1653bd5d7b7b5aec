/*
 * Runs a code-lock mini-game. doIt checks the enigma and calls initImg, which builds a panel plus
 * one CombiComponent wheel per code character, locks player control, scrolling and clickable
 * objects, and starts a fade-in. While the panel exists, Update fades it, lets Escape close it,
 * and on a click compares the concatenated wheel sprite names with code, firing activTrigg and
 * quitting on a match. Once its flag is set, FadeOut destroys the panel and releases the locks.
 * Every lock uses this GameObject's hash code as its caller key, so Utils counts this instance
 * once.
 */
namespace Goetia
{
    using UnityEngine;

    public class ActionCodeComponent : ActionCodeComponentBase
    {
        public string filePath = "panneau-code/";
        public int nbImage = 0;
        public int nbCombi = 0;
        public string initCode;
        public string code;
        public string nomPrefabPanneau;
        /// <summary>
        /// Index 0 is the panel; indices 1 to nbImage-1 are the wheels, one per code character.
        /// </summary>
        private GameObject[] imgs = null;
        private SpriteRenderer[] imgsRend = null;
        private EnigmaComponent enigma;
        /// <summary>
        /// Current wheel state as a string, rebuilt from sprite names on each accepted click and
        /// saved back to initCode by quit.
        /// </summary>
        private string codeActu;


        private void Start()
        {
            player = GameObject.FindGameObjectWithTag("Player");
            gameSingleton = GameObject.Find("LevelHelper").GetComponent<GameSingleton>();
            messageComponent = gameObject.GetComponent<MessageBoxComponent>();
            portalToEnable = new System.Collections.Generic.List<BoxCollider2D>();
            objectsToEnable = new System.Collections.Generic.List<Collider2D>();
            enigma = gameObject.GetComponent<EnigmaComponent>();
        }

        private void Update()
        {
            if (enigma != null && enigma.trigger)
            {
                // Once the enigma is solved, the collider is switched off so the object can no
                // longer be clicked.
                gameObject.GetComponent<Collider2D>().enabled = false;
            }
            // Input and fading pause while a message box is showing.
            if (imgs != null && !messageComponent.BoxOn)
            {
                if (!fadeIn && !fadeOut && Input.GetKeyUp(KeyCode.Escape))
                {
                    quit();
                }

                if (fadeIn)
                {
                    FadeIn();
                }
                if (fadeOut)
                {
                    FadeOut();
                }

                // Clicks are ignored during the first 0.25 s after initImg resets the timer, and
                // until the fade-in has set textOn.
                if (Input.GetMouseButton(0) && timer > 0.25f && textOn)
                {
                    codeActu = "";
                    // Starts at 1 to skip the panel; for example, wheels showing sprites named 4,
                    // 1 and 7 give codeActu "417".
                    for (int i = 1; i < imgs.Length; i++)
                    {
                        codeActu += imgs[i].GetComponent<SpriteRenderer>().sprite.name;
                    }

                    if (codeActu == code)
                    {
                        if (enigma != null)
                        {
                            enigma.activTrigg();
                        }
                        quit();
                    }
                }
                timer += Time.deltaTime;
            }
        }
        public override void quit()
        {
            base.quit();
            // Keeps the last combination so reopening starts from it. initImg reads it back one
            // character per wheel as a digit, so the two match only when each sprite name is a
            // single digit.
            this.initCode = codeActu;
        }

        private void FadeOut()
        {
            if (imgsRend[0] != null)
            {
                var color = imgsRend[0].color;
                // Alpha drops by deltaTime each frame, so a fully opaque panel takes about one
                // second to fade out; every renderer copies the panel's alpha.
                var fadeColor = new Color(color.r, color.g, color.b, color.a - Time.deltaTime);
                foreach (var imgRend in imgsRend)
                    imgRend.color = fadeColor;
            }
            // A destroyed panel also ends the fade.
            if (imgsRend[0] == null || imgsRend[0].color.a <= 0)
            {
                foreach (var img in imgs)
                {
                    Destroy(img);
                    fadeOut = false;
                }

                if (enigma != null && enigma.trigger && idMessageAfterAction != "")
                {
                    messageComponent.Display(this.message, idMessageAfterAction);
                }
                enableDisable(1);

                // Releases the scrolling and player-control locks taken in initImg under the same
                // hash-code key, and lets the player unpossess again.
                Utils.enableDisableScrolling(false, gameObject.GetHashCode().ToString());
                Utils.enableDisablePlayerControl(false, gameObject.GetHashCode().ToString());
                player.GetComponent<PossessorComponent>().unpossessDisabled = false;
            }
        }

        private void FadeIn()
        {
            // If the panel was destroyed during the fade-in, the game quits instead.
            if (imgsRend[0] == null)
            {
                this.quit();
                return;
            }
            var color = imgsRend[0].color;
            var fadeColor = new Color(color.r, color.g, color.b, color.a + Time.deltaTime);
            foreach (var imgRend in imgsRend)
                imgRend.color = fadeColor;
            // Portals are locked, and clicks are accepted, only once the panel is fully opaque.
            if (imgsRend[0].color.a >= 1)
            {
                Utils.enableDisablePortal(0, gameObject.GetHashCode().ToString());
                textOn = true;
                this.fadeIn = false;
            }
        }
        public override void initImg()
        {
            // Resets codeActu so that quitting before any click saves initCode unchanged.
            codeActu = initCode;
            Utils.enableDisablePlayerControl(true, gameObject.GetHashCode().ToString());
            player.GetComponent<PossessorComponent>().unpossessDisabled = true;
            Utils.enableDisableObject(0, gameObject.GetHashCode().ToString());
            imgs = new GameObject[nbImage];
            imgsRend = new SpriteRenderer[nbImage];
            Utils.enableDisableScrolling(true, gameObject.GetHashCode().ToString());
            for (int i = 0; i < imgs.Length; i++)
            {
                if (i == 0)
                {
                    // The panel prefab is named by nomPrefabPanneau and uses imgName[0] as its
                    // sprite; it is centred on the main camera but keeps its own z.
                    imgs[i] = Instantiate(Resources.Load("Prefabs/graphic/panneau/" + nomPrefabPanneau)) as GameObject;
                    imgs[i].GetComponent<SpriteRenderer>().sprite = Resources.Load(filePath + imgName[i], typeof(Sprite)) as Sprite;
                    GameObject mainCam = GameObject.Find("Main Camera");
                    imgs[i].transform.position = new Vector3(mainCam.transform.position.x, mainCam.transform.position.y, imgs[i].transform.position.z);
                    imgs[i].name = imgName[i];
                }
                else
                {
                    imgs[i] = Instantiate(Resources.Load("Prefabs/graphic/panneau/Combi")) as GameObject;
                    // Each initCode character is a digit that picks the wheel's starting sprite,
                    // shifted one past the panel sprite. For example, initCode "305" gives combi_0
                    // imgName[4] with index 3, combi_1 imgName[1], and combi_2 imgName[6].
                    // initCode therefore needs at least nbImage-1 characters.
                    string imgToLoad = filePath + imgName[initCode[i - 1] - '0' + 1];
                    imgs[i].GetComponent<SpriteRenderer>().sprite = Resources.Load(imgToLoad, typeof(Sprite)) as Sprite;
                    imgs[i].transform.parent = imgs[0].transform;
                    GameObject combiPosition = GameObject.Find("Position_combi" + (i - 1));
                    // Each wheel copies the local position of a scene object named
                    // Position_combi0, Position_combi1 and so on, which must exist.
                    imgs[i].transform.localPosition = combiPosition.transform.localPosition;
                    imgs[i].name = "combi_" + (i - 1);
                    var combiComponent = imgs[i].GetComponent<CombiComponent>();
                    combiComponent.nbMaxCombi = nbCombi;
                    combiComponent.path = filePath;
                    combiComponent.actionCodeComponent = this;
                    combiComponent.index = initCode[i - 1] - '0';
                    string[] combiNames = new string[nbCombi];
                    // Every wheel gets the same choices, imgName[1] to imgName[nbCombi], so
                    // imgName needs at least nbCombi+1 entries.
                    for (int j = 0; j < nbCombi; j++)
                    {
                        combiNames[j] = imgName[j + 1];
                    }
                    combiComponent.imgs = combiNames;
                }
                imgsRend[i] = imgs[i].GetComponent<SpriteRenderer>();
            }

            this.fadeIn = true;
            timer = 0;
            GameSingleton.Instance.disableHUD = true;
        }

        public override void doIt()
        {
            if (!actionBlocked)
            {
                // With an enigma, the game opens only if verifTrigg passes. The precondition
                // message is skipped once the enigma is already triggered, but the game still
                // opens.
                if (!noEnigma)
                {
                    EnigmaComponent enigma = gameObject.GetComponent<EnigmaComponent>();
                    if (enigma != null && messageComponent != null)
                    {
                        //--Utilisation d'une énigme pour faire le mini-jeu
                        if (enigma.verifTrigg())
                        {
                            if (!enigma.trigger && idMessagePrecTriggOk != "")
                            {
                                messageComponent.Display(message, idMessagePrecTriggOk);
                            }
                            initImg();
                        }
                        else
                        {
                            messageComponent.Display(message, idMessage);
                        }
                    }
                }
                else
                {
                    if (idMessage != "")
                    {
                        messageComponent.Display(message, idMessage);
                    }
                    initImg();
                }
            }
            else
            {
                if (idMessage != "")
                {
                    messageComponent.Display(message, idMessage);
                }
            }
        }
    }
}
