/*
 * Reference-counted switches for four game systems: edge scrolling, player control, portals and
 * clickable objects. Each system keeps a list of caller strings. The first caller to disable a
 * system makes the change, and the last caller to release it undoes it, so overlapping users don't
 * re-enable it under each other. The portal and object locks also remember which colliders they
 * changed, so only those are restored. All state is static and persists until resetCaller clears
 * it.
 */
namespace Goetia
{
    using UnityEngine;
    using System.Collections.Generic;

    public class Utils
    {
        /// <summary>
        /// Each list holds the callers currently holding that lock; a caller appears at most once.
        /// </summary>
        public static List<string> callersScroll = new List<string>();
        public static List<string> callersPlayer = new List<string>();
        public static List<string> callersPortal = new List<string>();
        public static List<string> callersObject = new List<string>();
        /// <summary>
        /// Colliders switched off or muted by the current portal or object lock, restored when the
        /// last caller releases it.
        /// </summary>
        private static List<BoxCollider2D> portalToEnable = new List<BoxCollider2D>();
        private static List<Collider2D> objectsToEnable = new List<Collider2D>();

        #region reset

        /// <summary>
        /// Forgets every lock and saved collider without restoring anything, so those colliders
        /// stay in whatever state they are in.
        /// </summary>
        public static void resetCaller()
        {
            Utils.callersScroll.Clear();
            Utils.callersPlayer.Clear();
            Utils.callersPortal.Clear();
            Utils.callersObject.Clear();
            Utils.portalToEnable.Clear();
            Utils.objectsToEnable.Clear();
        }

        public static void resetScroll()
        {
            // Clears the flag only; callersScroll is left as it is, so a listed caller that
            // disables again is ignored.
            GameSingleton.Instance.disableScrolling = false;
        }
        #endregion

        #region activation/désactivation dynamique des différents systèmes de jeu(déplacement du joueur, scroll en bord d'écran, esprit intervenant sur les portails...)

        /// <summary>
        /// disable: true = désactive, false = réactive
        /// caller = l'élement qui a desactivé le scroll
        /// </summary>
        public static void enableDisableScrolling(bool disable, string caller)
        {
            // Duplicate disables and releases by unknown callers are no-ops. Example: A disables
            // (flag set), B disables (no change), A releases (still disabled), B releases (flag
            // cleared).
            if (disable && !Utils.callersScroll.Contains(caller))
            {
                Utils.callersScroll.Add(caller);
                if (Utils.callersScroll.Count == 1)
                {
                    GameSingleton.Instance.disableScrolling = true;
                }
            }
            else if (!disable && Utils.callersScroll.Contains(caller))
            {
                Utils.callersScroll.Remove(caller);
                if (Utils.callersScroll.Count == 0)
                {
                    GameSingleton.Instance.disableScrolling = false;
                }
            }
        }

        /// <summary>
        /// active/désactive le controle du joueur
        /// </summary>
        /// <param name="disable">true = désactive, false = réactive</param>
        /// <param name="caller">classes appelantes</param>
        public static bool enableDisablePlayerControl(bool disable, string caller)
        {
            // The player is looked up on every call, including no-op calls.
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            if (disable && !Utils.callersPlayer.Contains(caller))
            {
                Utils.callersPlayer.Add(caller);
                if (Utils.callersPlayer.Count == 1)
                {
                    player.GetComponent<GhostieComponent>().disabled = true;
                }
                // Returns true only when the caller list changed; a repeated disable, or a release
                // by a caller not holding the lock, returns false.
                return true;
            }
            else if (!disable && Utils.callersPlayer.Contains(caller))
            {
                Utils.callersPlayer.Remove(caller);
                if (Utils.callersPlayer.Count == 0)
                {
                    player.GetComponent<GhostieComponent>().disabled = false;
                }
                return true;
            }
            return false;
        }

        public static bool enableDisablePortal(int mode, string caller)
        {
            // A new caller is refused, returning false and staying unrecorded, while colliders
            // from an earlier portal lock are still saved, so its later release is also a no-op.
            // If the first lock saved no colliders, more callers can join.
            if (mode == 0 && Utils.portalToEnable.Count == 0 && !Utils.callersPortal.Contains(caller))
            {
                Utils.callersPortal.Add(caller);
                if (Utils.callersPortal.Count == 1)
                {
                    //--Déactivation des portails
                    GameObject player = GameObject.FindWithTag("Player");
                    GameObject[] portalList = GameObject.FindGameObjectsWithTag("Portal");
                    for (int i = 0; i < portalList.Length; i++)
                    {
                        // Only enabled portals are touched: all of them when nothing is possessed,
                        // otherwise only those whose PortalComponent has canIPassWithObject. The
                        // cast requires each such portal's collider to be a BoxCollider2D.
                        if (portalList[i].GetComponent<Collider2D>().enabled)
                        {
                            if (player.GetComponent<PossessorComponent>().Possessed == null)
                            {
                                portalList[i].GetComponent<Collider2D>().enabled = false;
                                Utils.portalToEnable.Add((BoxCollider2D)portalList[i].GetComponent<Collider2D>());
                            }
                            else if (portalList[i].GetComponent<PortalComponent>().canIPassWithObject)
                            {
                                portalList[i].GetComponent<Collider2D>().enabled = false;
                                Utils.portalToEnable.Add((BoxCollider2D)portalList[i].GetComponent<Collider2D>());
                            }
                        }
                    }
                }
                return true;
            }
            else if (mode == 1 && Utils.callersPortal.Contains(caller))
            {
                Utils.callersPortal.Remove(caller);
                if (Utils.callersPortal.Count == 0)
                {
                    //--Activation des portails
                    foreach (BoxCollider2D portalToCheck in Utils.portalToEnable)
                    {
                        // Restores exactly the saved colliders, leaving portals disabled by other
                        // code alone.
                        portalToCheck.enabled = true;
                    }
                    Utils.portalToEnable.Clear();
                }
                return true;
            }
            return false;
        }

        public static bool enableDisableObject(int mode, string caller)
        {
            // Same refusal rule as for portals: a new caller is rejected while saved colliders
            // remain.
            if (mode == 0 && Utils.objectsToEnable.Count == 0 && !Utils.callersObject.Contains(caller))
            {
                Utils.callersObject.Add(caller);
                if (Utils.callersObject.Count == 1)
                {
                    Collider2D[] collList = Object.FindObjectsOfType(typeof(Collider2D)) as Collider2D[];
                    for (int i = 0; i < collList.Length; i++)
                    {
                        // Skips colliders with the listed environment and mini-game tags, untagged
                        // ones, and disabled ones. Matching colliders stay enabled; only their
                        // MouseComponent and, for the Enigma tag, their EnigmaComponent are
                        // switched off.
                        if (collList[i].tag != "Portal" && collList[i].tag != "Ground" && collList[i].tag != "MiniGameLocation" &&
                        collList[i].tag != "MiniGame" && collList[i].tag != "Untagged" && collList[i].tag != "Support" && collList[i].GetComponent<Collider2D>().enabled)
                        {
                            if (collList[i].GetComponent<MouseComponent>() != null)
                            {
                                collList[i].GetComponent<MouseComponent>().isEnabled = false;
                            }
                            if (collList[i].tag == "Enigma")
                            {
                                collList[i].GetComponent<EnigmaComponent>().enabled = false;
                            }
                            Utils.objectsToEnable.Add(collList[i].GetComponent<Collider2D>());

                        }
                    }
                }
                return true;
            }
            else if (mode == 1 && Utils.callersObject.Contains(caller))
            {
                Utils.callersObject.Remove(caller);
                if (Utils.callersObject.Count == 0)
                {
                    foreach (Collider2D objToCheck in Utils.objectsToEnable)
                    {
                        // Destroyed objects compare equal to null in Unity and are skipped; the
                        // catch logs any object that still throws MissingReferenceException.
                        try
                        {
                            if (objToCheck != null)
                            {
                                if (objToCheck.GetComponent<MouseComponent>() != null)
                                {
                                    objToCheck.GetComponent<MouseComponent>().isEnabled = true;
                                }
                                if (objToCheck.tag == "Enigma")
                                {
                                    objToCheck.GetComponent<EnigmaComponent>().enabled = true;
                                }
                            }
                        }
                        catch (MissingReferenceException e)
                        {
                            Debug.Log("objet supprimé durant le mini-jeu : " + e);
                        }
                    }
                    Utils.objectsToEnable.Clear();
                }
                return true;
            }
            return false;
        }
        #endregion
    }
}
