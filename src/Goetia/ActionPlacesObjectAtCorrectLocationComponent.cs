/*
 * A puzzle where the ghost carries a possessed object to a fixed spot. Update enables the action
 * only while the possessed object's name contains objectNameRequired. doIt locks the ghost's
 * target onto correctLocation and sets the goal rotation. Update then turns the object and, once
 * close enough, snaps it in place, makes it non-possessible and kinematic, and fires the enigma.
 * With forceUnpossess, firing waits until the unpossess animation ends, and then the event,
 * message and sound follow. If the enigma was already solved, Start strips possession from the
 * placed object one frame later.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace Goetia
{
    public class ActionPlacesObjectAtCorrectLocationComponent : ActionComponent
    {
        public string objectNameRequired;
        float speed = 0.5f;
        public bool useSelfLocationAndOrientation;
        public bool forceUnpossess = true;
        public Vector3 correctLocation;
        public Vector3 correctOrientation;
        GameObject player;
        /// <summary>
        /// Set by doIt and cleared when the object snaps into place; while it is set, Update turns
        /// the object and tests for arrival.
        /// </summary>
        bool PlaceAtCorrectPosition;
        /// <summary>
        /// Target rotation, built from correctOrientation in doIt.
        /// </summary>
        Quaternion angle;
        Quaternion from;
        GameObject objectPlayer;
        /// <summary>
        /// Set after a forced unpossess; Update finishes the puzzle once both of the object's
        /// unpossess animation flags are false.
        /// </summary>
        bool waitUnpossDone;
        GhostieComponent ghost;

        void Start()
        {
            player = GameObject.FindGameObjectWithTag("Player");

            EnigmaComponent e = GetComponent<EnigmaComponent>();
            // When the enigma is already solved, the placed object only loses its possession
            // parts; the coroutine yields one frame, then looks the object up by its exact name.
            if (e != null && e.trigger)
            {
                StartCoroutine(WaitThenTryFindObject());
            }

            possessor = player.GetComponent<PossessorComponent>();
            ghost = player.GetComponent<GhostieComponent>();
        }

        void Update()
        {
            // The action is enabled only while something possessed has a name containing
            // objectNameRequired; this is recomputed every frame.
            if (possessor.Possessed != null)
            {
                if (possessor.Possessed.name.Contains(objectNameRequired))
                {
                    actionDisabled = false;
                }
                else
                {
                    actionDisabled = true;
                }
            }
            else
            {
                actionDisabled = true;
            }

            if (PlaceAtCorrectPosition)
            {
                Transform objTransform = possessor.Possessed.transform;
                // The rotations are compared, in degrees, so an orientation given as -90 matches
                // the 270 that the object's Euler angles read back.
                float angleDistance = Quaternion.Angle(objTransform.rotation, angle);

                // Arrival is measured from the player, not the object, to correctLocation, in x
                // and y only, and needs a gap under 0.01 units.
                Vector2 p2 = new Vector2(correctLocation.x, correctLocation.y);
                Vector2 p1 = new Vector2(player.transform.position.x, player.transform.position.y);
                float distance = (p2 - p1).magnitude;

                if (distance < 0.01f && angleDistance < 2f)
                {
                    objectPlayer = possessor.Possessed.gameObject;
                    // The snap also applies correctLocation's z and the exact correctOrientation,
                    // and the ghost's target lock is released.
                    objectPlayer.transform.position = correctLocation;
                    Quaternion finalRotation = new Quaternion();
                    finalRotation.eulerAngles = correctOrientation;
                    objectPlayer.transform.rotation = finalRotation;
                    objectPlayer.transform.parent = null;
                    ghost.resetTarget();
                    ghost.Astar = true;
                    ghost.isTargetLocked = false;
                    PlaceAtCorrectPosition = false;

                    // Without forceUnpossess, the enigma fires at once; with it, the trigger waits
                    // for the unpossess animation checked below.
                    if (forceUnpossess)
                    {
                        possessor.Possessed.RemovePossessor(true);
                        waitUnpossDone = true;
                    }
                    else
                    {
                        GetComponent<EnigmaComponent>().activTrigg();
                    }

                    // Possession is allowed again, undoing the lock set in doIt, while the object
                    // itself is made non-possessible and kinematic.
                    possessor.unpossessDisabled = false;

                    GoetiaComponent goc = objectPlayer.GetComponent<GoetiaComponent>();
                    goc.isPossessible = false;
                    goc.isKinematic = true;

                    //on active control player
                    Utils.enableDisableObject(1, GetHashCode().ToString());
                    Utils.enableDisablePortal(1, GetHashCode().ToString());
                }

                // While the object is more than 2 degrees off, its body's rotation is fixed and it
                // is turned toward angle on each frame.
                if (angleDistance >= 2f)
                {
                    objTransform.GetComponent<Rigidbody2D>().fixedAngle = true;
                    objTransform.rotation = Quaternion.Slerp(objTransform.rotation, angle, Time.time * speed);
                }
            }

            // waitUnpossDone is only set together with objectPlayer, so the lookups here have an
            // object to work on.
            if (waitUnpossDone && !objectPlayer.GetComponent<PosessibleComponent>().finAnimUnPossess && !objectPlayer.GetComponent<PosessibleComponent>().animUnPossess)
            {
                objectPlayer.GetComponent<Rigidbody2D>().isKinematic = true;
                objectPlayer.transform.position = correctLocation;
                Destroy(objectPlayer.GetComponent<PosessibleComponent>());
                objectPlayer.GetComponent<MessageBoxComponent>().isLookingToObjEnablePossession = false;
                waitUnpossDone = false;
                ghost.disableWandering = false;
                GetComponent<EnigmaComponent>().activTrigg();
                doit_event.Invoke();
                if (idMessagePrecTriggOk != string.Empty)
                {
                    GetComponent<MessageBoxComponent>().Display(string.Empty, idMessagePrecTriggOk);
                }
                playSound();
            }
        }

        protected IEnumerator WaitThenTryFindObject()
        {
            yield return null;
            GameObject obj = GameObject.Find(objectNameRequired);
            if (obj != null)
            {
                Destroy(obj.GetComponent<PosessibleComponent>());
                obj.GetComponent<MessageBoxComponent>().isLookingToObjEnablePossession = false;
            }
        }

        public override void doIt()
        {
            PlaceAtCorrectPosition = true;
            if (useSelfLocationAndOrientation)
            {
                // With useSelfLocationAndOrientation, this object's own position and rotation
                // become the target, replacing the serialized values.
                correctLocation = transform.position;
                correctOrientation = transform.rotation.eulerAngles;
            }

            possessor.unpossessDisabled = true;
            angle.eulerAngles = correctOrientation;
            // The ghost is sent to correctLocation with Astar and wandering turned off, and object
            // and portal use stay locked until the snap in Update unlocks them.
            ghost.Target = correctLocation;
            ghost.isTargetLocked = true;
            ghost.distArret = 0;
            ghost.disableWandering = true;
            ghost.Astar = false;

            //desactive le control player
            Utils.enableDisableObject(0, GetHashCode().ToString());
            Utils.enableDisablePortal(0, GetHashCode().ToString());
        }
    }
}
