/*
 * Acts as a box that stores one possessed object under the level name TeleportName in the saved
 * game data and gives it back later. Update enables the action when the possessed object's name is
 * in objectsToTeleport, or, with nothing possessed, when the data holds an object for
 * TeleportName. doIt calls Utils.enableDisableObject and enableDisablePortal with 0 and this
 * object's hash code, then starts one of two coroutines. PutObjectInBox walks the player up, in
 * and out while shrinking the object, and GetObjectInBox spawns the stored prefab and has the
 * player possess it. Both coroutines end by repeating those calls with 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Goetia {
    public class ActionTeleportItemBox : ActionComponent {
        public string TeleportName;
        public Vector3 spawnLocation;
        public string idMessageFull;
        public string[] objectsToTeleport;

        /// <summary>
        /// The player is sent here before and after each transfer, and the coroutines wait until it
        /// is within 0.05 units.
        /// </summary>
        public Vector3 positionUp; //position en dehors de la box.
        public SpriteRenderer boxSprite;

        /// <summary>
        /// Set once the stored object has been released in PutObjectInBox; Update then destroys
        /// that object as soon as nothing is possessed, and clears the flag.
        /// </summary>
        bool unpossesLaunch = false;

        private GameObject player;
        private GameSingleton singleton;
        private GameDataManager gameData;
        /// <summary>
        /// The object last put in the box, kept so Update can destroy it; GetObjectInBox uses its
        /// own local obj and leaves this field alone.
        /// </summary>
        private GameObject obj;

    
        /// <summary>
        /// possessor is the base-class field assigned here, and Update and doIt read it on every
        /// call.
        /// </summary>
        void Start() {
            singleton = GameObject.Find("LevelHelper").GetComponent<GameSingleton>();
            gameData = singleton.GameDataManager;
            player = GameObject.FindGameObjectWithTag("Player");

            possessor = player.GetComponent<PossessorComponent>();
        }

        void Update() {
            // Checked before the possession test so the stored object is destroyed on the first
            // frame after it is released.
            if (unpossesLaunch && possessor.Possessed == null) {
                UnityEngine.Object.Destroy(obj);
                unpossesLaunch = false;
            }
            if (possessor.Possessed != null) {
                bool objectCanInteract = false;
                // Names must match exactly, so an instance whose name differs from the listed
                // entry is refused.
                foreach(string objectName in objectsToTeleport) {
                    if(objectName == possessor.Possessed.name) {
                        objectCanInteract = true;
                    }
                }
                actionDisabled = !objectCanInteract;
            } else if (gameData.GetObjectInLevel(TeleportName).Count == 0) {
                actionDisabled = true;
            } else {
                actionDisabled = false;
            }
        }

        public override void doIt() {
            if (possessor.Possessed != null) {
                bool objectCanInteract = false;
                foreach(string objectName in objectsToTeleport) {
                    if(objectName == possessor.Possessed.name) {
                        objectCanInteract = true;
                    }
                }

                if(objectCanInteract) {
                    // Refuses when the box already holds an object whose prefab name differs from
                    // the possessed object's name; a stored object with the same name lets the put
                    // go ahead.
                    if(gameData.GetObjectInLevel(TeleportName).Count > 0 && gameData.GetObjectInLevel(TeleportName)[0].prefabName != player.GetComponent<PossessorComponent>().Possessed.gameObject.name) {
                        GetComponent<MessageBoxComponent>().Display(string.Empty, idMessageFull);
                        return;
                    }

                    // The player is steered straight to positionUp with a stop distance of zero,
                    // and PutObjectInBox waits until it is within 0.05 units of that point before
                    // moving in.
                    GhostieComponent ghostie = player.GetComponent<GhostieComponent>();
                    ghostie.Astar = false;
                    ghostie.isTargetLocked = true;
                    ghostie.Target = positionUp;
                    ghostie.distArret = 0;

                    
                    // Both calls use this object's hash code as the key, and each coroutine
                    // repeats them with 1 when it finishes.
                    Utils.enableDisableObject(0, gameObject.GetHashCode().ToString());
                    Utils.enableDisablePortal(0, gameObject.GetHashCode().ToString());
                    // The coroutine is started by name, so renaming the method means changing this
                    // string too.
                    StartCoroutine ("PutObjectInBox");
                }
                else {
                    GetComponent<MessageBoxComponent>().Display(string.Empty, idMessageFull);
                }
            }
            else {
                // Update leaves the action enabled in this case only when the box holds an object,
                // which GetObjectInBox reads as objs[0].
                Utils.enableDisableObject(0, gameObject.GetHashCode().ToString());
                Utils.enableDisablePortal(0, gameObject.GetHashCode().ToString());
                StartCoroutine("GetObjectInBox");
            }
        }


        private IEnumerator PutObjectInBox() {

            // First leg: wait until the player reaches positionUp outside the box.
            while (Vector3.Distance(player.transform.position, positionUp) > 0.05f) {
                yield return null;
            }

            // The box sprite sits on the Foreground layer while the player is inside and goes back
            // to Background at the end.
            boxSprite.sortingLayerName = "Foreground";

            Vector3 middle = this.transform.position;
            // Taking the player's z makes the distance checks compare only x and y against the box
            // centre.
            middle.z = player.transform.position.z;

            GhostieComponent ghostie = player.GetComponent<GhostieComponent>();
            ghostie.Astar = false;
            ghostie.isTargetLocked = true;
            ghostie.Target = middle;
            ghostie.distArret = 0;

            obj = possessor.Possessed.gameObject;

            while (Vector3.Distance(player.transform.position, middle) > 0.05f) {
                //faire descendre l'objet vers le sol jusqu'a ce que son scale soit a 0.
                float descAmount = Time.deltaTime / 3f;
                // Each axis shrinks by a third of a unit per second, about 0.0056 per frame at 60
                // frames per second; only x is checked, and a negative x sets the whole scale to
                // zero.
                obj.transform.localScale 
                    = new Vector3(
                        obj.transform.localScale.x - descAmount,
                        obj.transform.localScale.y - descAmount,
                        obj.transform.localScale.z - descAmount
                    );
                if (obj.transform.localScale.x < 0) {
                    obj.transform.localScale = Vector3.zero;
                }
                yield return null;
            }

            List<BaseObjectData> objUpdates = new List<BaseObjectData>();

            // The object is released, its rotation reset and its level set to TeleportName before
            // it is saved; unpossesLaunch then lets Update destroy the scene copy once the release
            // completes.
            possessor.Possessed.RemovePossessor();
            obj.transform.rotation = Quaternion.identity;
            obj.GetComponent<GoetiaComponent>().currentLevel = TeleportName;
            objUpdates.Add(singleton.GoetiaComponentToData(obj.GetComponent<GoetiaComponent>()));
            unpossesLaunch = true;
            gameData.UpdateObjects(objUpdates);

            ghostie.Astar = false;
            ghostie.isTargetLocked = true;
            ghostie.Target = positionUp;
            ghostie.distArret = 0;

            // Last leg: the player leaves the box before control is given back.
            while (Vector3.Distance(player.transform.position, positionUp) > 0.05f) {
                yield return null;
            }

            boxSprite.sortingLayerName = "Background";
            // Normal player control is restored only after the player is back outside.
            ghostie.Astar = true;
            ghostie.isTargetLocked = false;

            Utils.enableDisableObject(1, gameObject.GetHashCode().ToString());
            Utils.enableDisablePortal(1, gameObject.GetHashCode().ToString());
        }

        private IEnumerator GetObjectInBox() {
            boxSprite.sortingLayerName = "Foreground";

            Vector3 middle = this.transform.position;
            middle.z = player.transform.position.z;

            GhostieComponent ghostie = player.GetComponent<GhostieComponent>();
            ghostie.Astar = false;
            ghostie.isTargetLocked = true;
            ghostie.Target = middle;
            ghostie.distArret = 0;

            while (Vector3.Distance(player.transform.position, middle) > 0.05f) {
                yield return null;
            }

            // Only the first stored entry for TeleportName is taken out.
            List<BaseObjectData> objs = gameData.GetObjectInLevel(TeleportName);
            // The prefab is loaded from Resources under Prefabs/graphic/stuff by its stored name.
            // The instance is renamed to that name, dropping the (Clone) suffix, so the exact-name
            // checks in Update and doIt match it.
            GameObject obj = GameObject.Instantiate(Resources.Load("Prefabs/graphic/stuff/" + objs[0].prefabName)) as GameObject;
            obj.name = objs[0].prefabName;
            obj.transform.position = spawnLocation;
            obj.transform.rotation = objs[0].rotation;

            GoetiaComponent goetiaCompo = obj.GetComponent<GoetiaComponent>();
            PosessibleComponent goetiaPosessible = obj.GetComponent<PosessibleComponent>();
            // isPossessible is stored as text, and only "1" counts as true.
            goetiaCompo.isPossessible = objs[0].isPossessible.Equals("1")?true:false;
            goetiaCompo.isKinematic = true;
            // When possessor is set, the object is placed on the player and possessed, which
            // replaces the spawnLocation and stored rotation set above.
            if(null != possessor){
                obj.transform.position = possessor.transform.position;
                obj.transform.rotation = possessor.transform.rotation;
                goetiaPosessible.RunPosses();
            }
            
            List<BaseObjectData> allDataToSave = new List<BaseObjectData>();
            allDataToSave.Add(GameSingleton.Instance.GoetiaComponentToData(obj.GetComponent<GoetiaComponent>()));
            gameData.UpdateObjects(allDataToSave);

            // Waits until none of the four possession animation flags is set before walking the
            // player out.
            while (goetiaPosessible.finAnimPossess || goetiaPosessible.animPossess
                || goetiaPosessible.animUnPossess || goetiaPosessible.finAnimUnPossess)
            {
                yield return null;
            }

            ghostie.Astar = false;
            ghostie.isTargetLocked = true;
            ghostie.Target = positionUp;

            while (Vector3.Distance(player.transform.position, positionUp) > 0.05f) {
                yield return null;
            }

            boxSprite.sortingLayerName = "Background";
            ghostie.Astar = true;
            ghostie.isTargetLocked = false;

            Utils.enableDisableObject(1, gameObject.GetHashCode().ToString());
            Utils.enableDisablePortal(1, gameObject.GetHashCode().ToString());
        }
    }
}
