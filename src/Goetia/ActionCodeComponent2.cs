/*
 * Shows a combination-lock panel and checks it. doIt decides from the enigma state and the action
 * flags whether to call initImg. initImg spawns the panel prefab at the camera, plus one wheel per
 * slot after it, and gives each wheel its slice of symbol names and its starting symbol. Update
 * fades every image in, accepts Escape or a mouse press, and compares each wheel's current sprite
 * name with code. A match fires the enigma trigger and quits; quit sets fadeOut, and FadeOut
 * destroys the images, shows the follow-up message and hands control back. initImg and FadeOut
 * lock and unlock player control, scrolling and possession as a pair, both keyed by this object's
 * hash code string.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Goetia
{
    public class ActionCodeComponent2 : ActionCodeComponentBase
    {
        /// <summary>
        /// Total number of images, counting the panel in slot 0, so there are nbImage - 1 wheels;
        /// initCode and code need at least that many entries.
        /// </summary>
        public int nbImage;
        /// <summary>
        /// Number of symbols on each wheel, which is the length of the name slice each wheel takes
        /// from imgName.
        /// </summary>
        public int nbCombi;
        /// <summary>
        /// Starting symbol of each wheel, with wheel slot i using entry i - 1. Each entry is both a
        /// sprite file under filePath and a name looked up in that wheel's slice.
        /// </summary>
        public string[] initCode;
        /// <summary>
        /// Expected sprite name for each wheel; Update compares entry i - 1 with the sprite of slot
        /// i.
        /// </summary>
        public string[] code;
        public string nomPrefabPanneau;
        public string filePath = "panneau-code/";
        /// <summary>
        /// Slot 0 holds the panel and the other slots hold the wheels parented to it; imgsRend
        /// holds the renderer of each slot at the same index.
        /// </summary>
        GameObject[] imgs;
        SpriteRenderer[] imgsRend;
        EnigmaComponent enigma; //Si on veut activer le trigger d'une enigme

        void Start()
        {
            player = GameObject.FindGameObjectWithTag("Player");
            gameSingleton = GameObject.Find("LevelHelper").GetComponent<GameSingleton>();
            messageComponent = gameObject.GetComponent<MessageBoxComponent>();
            portalToEnable = new List<BoxCollider2D>();
            objectsToEnable = new List<Collider2D>();
            enigma = gameObject.GetComponent<EnigmaComponent>();
        }

        void Update()
        {
            // on desactive le trigger si l'enigme est activée
            if (enigma != null && enigma.trigger)
            {
                // This runs on every frame while the enigma stays triggered, so the interaction
                // collider stays off once the puzzle is solved.
                gameObject.GetComponent<Collider2D>().enabled = false;
            }
            // imgs is null until initImg runs and again once FadeOut has finished. Input is ignored
            // while a message box is shown.
            if ((imgs != null) && !messageComponent.BoxOn)
            {

                // Escape only counts between the fades, after the fade-in has finished and before
                // any fade-out starts.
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

                // The check runs on every frame the left button is held, but only 0.25 s after
                // initImg reset timer and only once FadeIn has set textOn. For example, with code
                // {"a", "b"} and the wheels showing sprites named a and b, every comparison
                // matches and the panel closes; any mismatch leaves it open.
                if (Input.GetMouseButton(0) && timer > 0.25f && textOn)
                {
                    bool isOk = true;
                    for (int i = 1; i < imgs.Length; i++)
                    {
                        if (code[i - 1] != imgs[i].GetComponent<SpriteRenderer>().sprite.name)
                        {
                            isOk = false;
                        }
                    }
                    if (isOk)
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

        void FadeOut()
        {
            if (imgsRend[0] != null)
            {
                Color c = imgsRend[0].color;

                // Alpha drops by the frame time, so from 1 the fade takes about a second; every
                // renderer gets the panel's whole colour, not only its alpha.
                c = new Color(c.r, c.g, c.b, c.a - Time.deltaTime);
                foreach (SpriteRenderer spr in imgsRend)
                {
                    spr.color = c;
                }
            }

            // A destroyed panel renderer also counts as a finished fade, so the cleanup still
            // runs.
            if (imgsRend[0] == null || imgsRend[0].color.a <= 0)
            {
                foreach (GameObject img in imgs)
                {
                    Destroy(img);

                    fadeOut = false;
                }
                // With imgs cleared, Update handles no input and no fades until the next initImg.
                imgs = null;
                // The follow-up message needs the enigma triggered and a non-empty id, so leaving
                // with Escape before solving shows nothing.
                if (enigma != null && enigma.trigger && idMessageAfterAction != string.Empty)
                {
                    messageComponent.Display(message, idMessageAfterAction);
                }
                // These calls match the 0 and true calls made in initImg, under the same hash code
                // key.
                enableDisable(1);
                Utils.enableDisableScrolling(false, this.gameObject.GetHashCode().ToString());
                Utils.enableDisablePlayerControl(false, this.gameObject.GetHashCode().ToString());
                player.GetComponent<PossessorComponent>().unpossessDisabled = false;
            }

        }

        void FadeIn()
        {
            // If the panel was destroyed before the fade-in ended, the panel quits instead of
            // fading.
            if(imgsRend[0] == null)
            {
                fadeIn = false;
                quit();
                return;
            }
            Color c = imgsRend[0].color;

 
            // Alpha rises by the frame time, so a panel that starts at alpha 0 is fully shown
            // after about one second; the wheels take the panel's colour.
            c = new Color(c.r, c.g, c.b, c.a + Time.deltaTime);
            foreach (SpriteRenderer spr in imgsRend)
            {
                spr.color = c;
            }

            if (imgsRend[0].color.a >= 1)
            {
                // Clicks are checked only from here on, because the mouse check in Update needs
                // textOn.
                Utils.enableDisablePortal(0, this.gameObject.GetHashCode().ToString());
                textOn = true;
                fadeIn = false;
            }
        }

        public override void initImg()
        {
            Utils.enableDisablePlayerControl(true, this.gameObject.GetHashCode().ToString());            
            
            player.GetComponent<PossessorComponent>().unpossessDisabled = true;
           
            Utils.enableDisableObject(0, this.gameObject.GetHashCode().ToString()); 
           
            imgs = new GameObject[nbImage];
            imgsRend = new SpriteRenderer[nbImage];

            Utils.enableDisableScrolling(true, this.gameObject.GetHashCode().ToString());

            for (int i = 0; i < imgs.Length; i++)
            {
                // Slot 0 is created first because every wheel is parented to it.
                if (i == 0)
                {
                    imgs[i] = Instantiate(Resources.Load("Prefabs/graphic/panneau/" + nomPrefabPanneau)) as GameObject;

                    Vector3 posCam = Camera.main.transform.position;

                    // The panel is centred on the camera's x and y but keeps the prefab's own z.
                    imgs[i].transform.position = new Vector3(posCam.x, posCam.y, imgs[i].transform.position.z);
                }
                else
                {
                    imgs[i] = Instantiate(Resources.Load("Prefabs/graphic/panneau/Combi")) as GameObject;


                    // The sprite path is filePath followed by the wheel's starting symbol, loaded
                    // from Resources as a Sprite.
                    string path = filePath + initCode[i - 1];
                    imgs[i].GetComponent<SpriteRenderer>().sprite = Resources.Load(path, typeof(Sprite)) as Sprite;
                    imgs[i].transform.parent = imgs[0].transform;

                    // Slot i goes to the local x and y of "Position_combi" + (i - 1), e.g. slot 1
                    // at Position_combi0, at z -6. That object must exist and be active, or Find
                    // returns null.
                    GameObject combiPosition = GameObject.Find("Position_combi" + (i - 1));
                    Vector3 combiLocalPosition = combiPosition.transform.localPosition;
                    combiLocalPosition.z = -6; //sinon passe derriere le panneau
                    imgs[i].transform.localPosition = combiLocalPosition;

                    imgs[i].name = "combi_" + (i - 1);

                    // on fait l'initialisation

                    string[] nameSpritesTemp = new string[nbCombi];
                    // When imgName holds more than nbCombi + 1 names, each wheel takes its own run
                    // of nbCombi names; with nbCombi 4, wheel slot 3 copies imgName[8] to
                    // imgName[11]. Otherwise every wheel gets the first nbCombi names.
                    if (nbCombi + 1 < imgName.Length)
                    {
                        int posTab = 0;
                        posTab = (i - 1) * nbCombi;

                        for (int j = 0; j < nbCombi; j++)
                        {
                            nameSpritesTemp[j] = imgName[j + posTab];
                        }
                    }
                    else
                    {

                        for (int j = 0; j < nbCombi; j++)
                        {
                            nameSpritesTemp[j] = imgName[j];
                        }
                    }
                    CombiComponent combiComponent = imgs[i].GetComponent<CombiComponent>();
                    combiComponent.nbMaxCombi = nbCombi;
                    combiComponent.path = filePath;
                    combiComponent.imgs = nameSpritesTemp;
                    // The wheel gets a reference back to this component, along with the same path
                    // prefix and its name slice.
                    combiComponent.actionCodeComponent = this;
                    // The wheel starts on the symbol it shows, so its first click moves to the next one.
                    combiComponent.index = System.Array.IndexOf(nameSpritesTemp, initCode[i - 1]);
                }
                imgsRend[i] = imgs[i].GetComponent<SpriteRenderer>();

            }
            fadeIn = true;
            // timer restarts at 0, so Update's 0.25 s input delay counts from this call; quit sets
            // disableHUD back to false.
            timer = 0;
            GameSingleton.Instance.disableHUD = true;
        }



        public override void doIt()
        {
            // A blocked action only shows idMessage, when one is set, and never opens the panel.
            if (!actionBlocked)
            {
                if (!noEnigma)
                {
                    // With an enigma, the panel opens only when both this component and a message
                    // box exist and verifTrigg passes; if either is missing, nothing happens.
                    EnigmaComponent enigma = gameObject.GetComponent<EnigmaComponent>();
                    if (enigma != null && messageComponent != null)
                    {
                        if (enigma.verifTrigg())
                        {
                            // The pre-trigger message appears only while the enigma has not yet
                            // been triggered, but the panel opens either way.
                            if (!enigma.trigger)
                            {
                                if (idMessagePrecTriggOk != string.Empty)
                                {
                                    messageComponent.Display(message, idMessagePrecTriggOk);
                                }
                            }
                            initImg();
                        }
                        else
                        {
                            // A failed verifTrigg shows idMessage and leaves the panel closed.
                            messageComponent.Display(message, idMessage);
                        }

                    }
                }
                else
                {
                    if (idMessage != string.Empty)
                    {
                        messageComponent.Display(message, idMessage);
                    }
                    initImg();
                }
            }
            else
            {
                if (idMessage != string.Empty)
                {
                    messageComponent.Display(message, idMessage);
                }
            }
        }

    }
}
