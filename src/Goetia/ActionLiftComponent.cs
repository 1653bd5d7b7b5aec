/*
 * Runs a lift that carries objects between levels through saved game data. doIt switches the lift
 * between open and closed and locks player control, scrolling, portals and objects until Update
 * finishes the move. Opening calls SpawnObject, which rebuilds the objects saved under liftName
 * around ptRef; after a 3 second wait the door rises 1.2 units and enigmaDoorOpen fires. Closing
 * lowers the door to its start height, then saves every object in objToLift under liftName as an
 * offset from ptRef, destroys it and fires enigmaDoorClose. One-shot flags make each sound play
 * once per move, and activateCollider makes the control unlock run once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Goetia
{
    public class ActionLiftComponent : ActionComponent
    {
        //gameObject de l'ascenceur
        public GameObject liftDoor;
        //collider de l'ascenceur
        public GameObject colliderLift;
        /// <summary>
        /// Reference point for stored positions: objects are saved as x/y offsets from it and
        /// rebuilt by adding it back.
        /// </summary>
        public GameObject ptRef;

        /// <summary>
        /// Objects riding the lift; Start replaces it with an empty list, and this class only reads
        /// and clears it.
        /// </summary>
        public List<GameObject> objToLift;

        /// <summary>
        /// Key under which lifted objects are saved to and read from the game data, and also the
        /// level name written into each saved object.
        /// </summary>
        public string liftName;

        public string pathSoundInterrupt;
        public string pathSoundOpen;
        public string pathSoundClose;
        public string pathSoundComing;
        public string pathSoundGoing;

        //enigme qui gere l'ouverture de la porte
        public EnigmaComponent enigmaDoorOpen;
        //enigme qui gere la fermeture de la porte
        public EnigmaComponent enigmaDoorClose;

        //etat de l'ascennceur true ou false si ouverv ou ferme
        bool open;
        //ne change jamais correspond a la position y du sol de la map
        float initialYPos;

        GameDataManager gameData;
        GameSingleton singleton;

        /// <summary>
        /// Set by doIt and used up on the first frame the door moves, so the open or close sound
        /// plays once per move.
        /// </summary>
        bool playSoundOpenClose;

        /// <summary>
        /// While open, this counts the 3 s wait before the door rises. While closed, it is reset
        /// when the door starts down and then counts only while the door sits at the bottom, timing
        /// the 5 s wait before control returns.
        /// </summary>
        float timerComing;
        bool playSoundComing;
        bool playSoundGoing;

        /// <summary>
        /// Set by doIt so that Update runs the control unlock once, when the move ends.
        /// </summary>
        bool activateCollider;

        /// <summary>
        /// Mouse components of the objects built by SpawnObject; their markers are turned back on
        /// once the door is fully open.
        /// </summary>
        List<MouseComponent> mouseComponents;

        // Use this for initialization
        void Start()
        {
            // This height is the closed position; the open position is 1.2 units above it.
            initialYPos = liftDoor.transform.position.y;
            singleton = GameObject.Find("LevelHelper").GetComponent<GameSingleton>();
            gameData = singleton.GameDataManager;
            objToLift = new List<GameObject>();

            //verifie si la trappe s'est ferme/ouvert avant
            if (enigmaDoorOpen.trigger)
            {
                // If the door was opened before, the lift starts open: the door jumps straight to
                // its open height and the saved objects are spawned, with no coming sound.
                liftDoor.transform.position = new Vector3(liftDoor.transform.position.x, liftDoor.transform.position.y + 1.2f, liftDoor.transform.position.z);
                open = true;
                playSoundComing = false;
                SpawnObject();
                colliderLift.GetComponent<Collider2D>().enabled = true;
            }
        }
        // Update is called once per frame
        void Update()
        {
            if (open)
            {
                // For the first 3 s after opening, the door stays put; the coming sound plays once
                // if doIt asked for it.
                if (timerComing < 3.0f)
                {
                    if (playSoundComing)
                    {
                        PlaySoundLiftComing();
                        playSoundComing = false;
                    }
                }
                else
                {
                    //animation porte d'ascenceur
                    if (liftDoor.transform.position.y < initialYPos + 1.2f)
                    {
                        // The open sound plays on the first rising frame; at 1 unit per second,
                        // the 1.2 unit rise takes about 1.2 s.
                        if (playSoundOpenClose)
                        {
                            PlaySoundLiftOpen();
                            playSoundOpenClose = false;
                        }

                        liftDoor.transform.position = new Vector3(liftDoor.transform.position.x, liftDoor.transform.position.y + Time.deltaTime, liftDoor.transform.position.z);
                    }
                    else
                    {
                        // These lines run on every frame while the lift is open and the door is
                        // up, including the activTrigg call.
                        colliderLift.GetComponent<Collider2D>().enabled = true;

                        enigmaDoorOpen.activTrigg();

                        // Undoes the locks taken in doIt, with 1 and false matching the 0 and true
                        // used there, then turns the spawned objects' markers back on.
                        if (activateCollider)
                        {
                            Utils.enableDisablePlayerControl(false, this.gameObject.GetHashCode().ToString());
                            Utils.enableDisableScrolling(false, this.gameObject.GetHashCode().ToString());
                            Utils.enableDisablePortal(1, this.gameObject.GetHashCode().ToString());
                            Utils.enableDisableObject(1, this.gameObject.GetHashCode().ToString());
                            activateCollider = false;

                            if (mouseComponents != null)
                            {
                                foreach (MouseComponent mouseComponent in mouseComponents)
                                {
                                    mouseComponent.disableMarker = false;
                                }
                                mouseComponents = null;
                            }
                        }
                    }
                }

                timerComing += Time.deltaTime;

            }
            else
            {
                //animation porte d'ascenceur
                if (liftDoor.transform.position.y > initialYPos)
                {
                    // On the first descending frame, the close sound plays and the timer restarts.
                    // Each lifted object also loses its marker and its front glow, and both its
                    // sprite and glow renderers move to the Background sorting layer.
                    if (playSoundOpenClose)
                    {
                        PlaySoundLiftClose();
                        playSoundOpenClose = false;
                        timerComing = 0;

                        foreach (GameObject obj in objToLift)
                        {
                            obj.GetComponent<MouseComponent>().disableMarker = true;
                            obj.GetComponent<PosessibleComponent>().disablePutGlowInFront = true;
                            obj.transform.FindChild("ObjSprite").GetComponent<SpriteRenderer>().sortingLayerName = "Background";
                            glowEffectComponent glow = obj.GetComponentInChildren<glowEffectComponent>();
                            glow.GetComponent<SpriteRenderer>().sortingLayerName = "Background";
                        }
                    }

                    // The door falls 1 unit per second until it reaches initialYPos.
                    liftDoor.transform.position = new Vector3(liftDoor.transform.position.x, liftDoor.transform.position.y - Time.deltaTime, liftDoor.transform.position.z);
                }
                else
                {
                    if (playSoundGoing)
                    {
                        PlaySoundLiftGoing();
                        playSoundGoing = false;
                    }

                    // Once the door is down, every lifted object is saved under liftName and
                    // destroyed; on later frames objToLift is empty, so the loop does nothing.
                    List<BaseObjectData> tmpBodl = new List<BaseObjectData>();

                    foreach (GameObject obj in objToLift)
                    {
                        obj.GetComponent<GoetiaComponent>().currentLevel = liftName;
                        //calcul le nouvelle position level

                        float x = obj.transform.position.x - ptRef.transform.position.x;
                        float y = obj.transform.position.y - ptRef.transform.position.y;

                        // Saved as the signed offset from ptRef. An object at (5, 2) with ptRef at
                        // (3, 1) is saved as (2, 1), and SpawnObject adds ptRef back to get (5, 2).
                        obj.transform.position = new Vector3(x, y, obj.transform.position.z);

                        tmpBodl.Add(singleton.GoetiaComponentToData(obj.GetComponent<GoetiaComponent>()));

                        Destroy(obj);
                    }
                    objToLift.Clear();

                    gameData.UpdateObjects(tmpBodl);

                    // The bottom collider that SpawnObject turned on is switched off again with
                    // the lift.
                    colliderLift.transform.FindChild("bottom").GetComponent<Collider2D>().enabled = false;

                    enigmaDoorClose.activTrigg();
                    timerComing += Time.deltaTime;
                    colliderLift.GetComponent<Collider2D>().enabled = false;

                    // Control returns only after the door has stayed at the bottom for more than 5
                    // s, and only once per doIt.
                    if (timerComing > 5.0f && activateCollider)
                    {
                        Utils.enableDisablePlayerControl(false, this.gameObject.GetHashCode().ToString());
                        Utils.enableDisableScrolling(false, this.gameObject.GetHashCode().ToString());
                        Utils.enableDisablePortal(1, this.gameObject.GetHashCode().ToString()); 
                        Utils.enableDisableObject(1, this.gameObject.GetHashCode().ToString());
                        activateCollider = false;
                    }
                }
            }
        }

        public override void doIt()
        {
            MessageBoxComponent messageComponent = gameObject.GetComponent<MessageBoxComponent>();

            // A blocked lift does nothing and shows no message.
            if (!actionBlocked)
            {
                PlaySoundLiftInterrupt();
                // Every accepted press locks control, scrolling and portals and sets
                // activateCollider, so Update unlocks them when the move ends. Pressing again
                // mid-move just flips open, and the door reverses from wherever it is.
                playSoundOpenClose = true;

                Utils.enableDisablePlayerControl(true, this.gameObject.GetHashCode().ToString());
                Utils.enableDisableScrolling(true, this.gameObject.GetHashCode().ToString());
                Utils.enableDisablePortal(0, this.gameObject.GetHashCode().ToString());
                activateCollider = true;

                if (open)
                {
                    //ferme la trappe au cas ou
                    open = false;
                    playSoundGoing = true;
                    Utils.enableDisableObject(0, this.gameObject.GetHashCode().ToString());
                }
                else
                {
                    // Opening restarts the 3 s wait and queues the coming sound; the message shows
                    // if either message or idMessage is non-empty.
                    timerComing = 0;
                    playSoundComing = true;

                    if (message != string.Empty || idMessage != string.Empty)
                    {
                        messageComponent.Display(message, idMessage);
                    }

                    open = true;
                    //verifie si un pass est present
                    SpawnObject();

                    Utils.enableDisableObject(0, this.gameObject.GetHashCode().ToString());
                }
            }
        }

        void SpawnObject()
        {
            //active le collider
            colliderLift.transform.FindChild("bottom").GetComponent<Collider2D>().enabled = true;

            // Objects are rebuilt from the data saved under liftName, each placed at its stored
            // offset plus ptRef, with its stored z and rotation.
            List<BaseObjectData> datas = gameData.GetObjectInLevel(liftName);
            List<BaseObjectData> toUpd = new List<BaseObjectData>();
            mouseComponents = new List<MouseComponent>();

            foreach (BaseObjectData bodl in datas)
            {
                GameObject go = Instantiate(Resources.Load("Prefabs/graphic/stuff/" + bodl.prefabName)) as GameObject;

                float x = bodl.position.x + ptRef.transform.position.x;
                float y = bodl.position.y + ptRef.transform.position.y;

                go.transform.position = new Vector3(x, y, bodl.position.z);
                go.transform.rotation = bodl.rotation;
                // Spawned objects draw on the Background sorting layer and don't put their glow in
                // front.
                go.transform.FindChild("ObjSprite").GetComponent<SpriteRenderer>().sortingLayerName = "Background";
                glowEffectComponent glow = go.GetComponentInChildren<glowEffectComponent>();
                glow.GetComponent<SpriteRenderer>().sortingLayerName = "Background";
                go.GetComponent<PosessibleComponent>().disablePutGlowInFront = true;

                GoetiaComponent gc = go.GetComponent<GoetiaComponent>();
                // The spawned object's level is cleared and its flags are parsed back, with "1"
                // meaning true and anything else false; the updated data then goes back through
                // UpdateObjects.
                gc.currentLevel = string.Empty;

                gc.isPossessible = bodl.isPossessible == "1" ? true : false;
                gc.isKinematic = bodl.isKinematic == "1" ? true : false;

                toUpd.Add(singleton.GoetiaComponentToData(go.GetComponent<GoetiaComponent>()));

                MouseComponent mc = go.GetComponent<MouseComponent>();
                mouseComponents.Add(mc);
            }

            gameData.UpdateObjects(toUpd);
        }

        public void close()
        {
            // Only flips open. No sound flags and no activateCollider are set, so the close and
            // going sounds and the control unlock happen only if an earlier doIt left those flags
            // set.
            open = false;
        }

        /// <summary>
        /// Saves the lifted objects without removing them. Each one is cloned, and the clone is
        /// made visible, tagged with liftName, moved to its ptRef offset, turned into data and
        /// destroyed. The original stays in place with its own save flags turned off.
        /// </summary>
        public void saveObject()
        {
            List<BaseObjectData> tmpBodl = new List<BaseObjectData>();

            foreach (GameObject obj in objToLift)
            {
                GameObject tmpGo = Instantiate(obj);

                GoetiaComponent gc = obj.GetComponent<GoetiaComponent>();
                gc.saveObject = false; //sinon metterai 2 objets dans le prefab
                gc.savePhysics = false;
                gc.saveTransform = false;

                tmpGo.GetComponent<Renderer>().enabled = true;
                tmpGo.GetComponent<GoetiaComponent>().currentLevel = liftName;

                //update les coordonnées

                float x = obj.transform.position.x - ptRef.transform.position.x;
                float y = obj.transform.position.y - ptRef.transform.position.y;

                tmpGo.transform.position = new Vector3(x, y, obj.transform.position.z);

                tmpBodl.Add(singleton.GoetiaComponentToData(tmpGo.GetComponent<GoetiaComponent>()));
                Destroy(tmpGo);
            }
            objToLift.Clear();
            gameData.UpdateObjects(tmpBodl);
        }

        void OnLevelWasLoaded(int levelId)
        {
            // After a level load, an open lift waits the full 3 s again before the door logic
            // moves on.
            timerComing = 0;
        }

        public void PlaySoundLiftInterrupt()
        {
            // Every sound helper swaps the clip on the same AudioSource and plays it, so only one
            // lift sound plays at a time.
            GetComponent<AudioSource>().clip = Resources.Load("sounds/" + pathSoundInterrupt, typeof(AudioClip)) as AudioClip;
            GetComponent<AudioSource>().Play();
        }

        public void PlaySoundLiftOpen()
        {
            GetComponent<AudioSource>().clip = Resources.Load("sounds/" + pathSoundOpen, typeof(AudioClip)) as AudioClip;
            GetComponent<AudioSource>().Play();
        }

        public void PlaySoundLiftClose()
        {
            GetComponent<AudioSource>().clip = Resources.Load("sounds/" + pathSoundClose, typeof(AudioClip)) as AudioClip;
            GetComponent<AudioSource>().Play();
        }

        public void PlaySoundLiftComing()
        {
            GetComponent<AudioSource>().clip = Resources.Load("sounds/" + pathSoundComing, typeof(AudioClip)) as AudioClip;
            GetComponent<AudioSource>().Play();
        }

        public void PlaySoundLiftGoing()
        {
            GetComponent<AudioSource>().clip = Resources.Load("sounds/" + pathSoundGoing, typeof(AudioClip)) as AudioClip;
            GetComponent<AudioSource>().Play();
        }
    }
}
