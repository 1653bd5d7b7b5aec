/*
 * Tracks the one PosessibleComponent this object possesses and reshapes the level around it.
 * Possess first releases a different current target, then accepts only objects with a
 * GoetiaComponent: it disables each enabled portal collider whose canIPassWithObject is false and
 * records it, rescans the A* grid with the possession mask, hides the "normal" child's renderer
 * and triggers the journal enigma. Unpossess re-enables the recorded portals, rescans with the
 * base mask and shows the renderer. A right-click asks the possessed component to release itself.
 */
using UnityEngine;
using System.Collections.Generic;
using Pathfinding;

namespace Goetia
{
    public class PossessorComponent : MonoBehaviour
    {
        public bool unpossessDisabled;
        private PosessibleComponent possessed;

        public PosessibleComponent Possessed
        {
            get { return this.possessed; }
        }

        private bool unpossessActivated = false;
        /// <summary>
        /// Rebuilt on each successful Possess and read by Unpossess, so addPortalToEnabled needs a
        /// Possess to have run first.
        /// </summary>
        protected List<BoxCollider2D> portalToEnable;

        public void addPortalToEnabled(BoxCollider2D portal)
        {
            if(!this.portalToEnable.Contains(portal))
            {
                this.portalToEnable.Add(portal);
            }
        }

        public bool Possess(PosessibleComponent component)
        {
            // Passing the current target again skips both blocks and returns false; passing null
            // releases the current target and also returns false.
            if (null != this.possessed && this.possessed != component)
            {
                this.possessed.RemovePossessor();
                this.possessed = null;
            }

            if (null == this.possessed && null != component)
            {
                GoetiaComponent gcomponent = component.gameObject.GetComponent<GoetiaComponent>();
                // Without a GoetiaComponent nothing is possessed and false is returned, even if an
                // earlier target was just released.
                if (null != gcomponent)
                {
                    this.portalToEnable = new List<BoxCollider2D>();
                    
                    GameObject[] portals = GameObject.FindGameObjectsWithTag("Portal");
                    foreach (GameObject portal in portals)
                    {
                        if(!portal.GetComponent<PortalComponent>().canIPassWithObject && portal.GetComponent<BoxCollider2D>().enabled)
                        {
                            portal.GetComponent<BoxCollider2D>().enabled = false;
                            this.portalToEnable.Add(portal.GetComponent<BoxCollider2D>());
                        }
                    }
                    
                    // Set before AStarScan, which reads Possessed to choose sphere collision.
                    this.possessed = component;
                    this.AStarScan(true);

                    Transform normal = this.transform.Find("normal");
                    if (null != normal)
                    {
                        normal.GetComponent<Renderer>().enabled = false;
                    }

                    if(component.journalEnigmaOnPossess != null)
                        component.journalEnigmaOnPossess.activTrigg();
                    
                    return true;
                }
            }

            return false;
        }

        private void AStarScan(bool enable)
        {
            GameObject astarObject = GameObject.Find("AStar");
            NavGraph[] graphs = astarObject.GetComponent<AstarPath>().graphs;
            GridGraph gridGraph = (GridGraph)graphs[0];
            
            if (enable)
                gridGraph.collision.mask = 0x1F100;
            else
                gridGraph.collision.mask = 0x1F000;

            // Sphere collision applies only while something is possessed and the AStar object has
            // no DoNotErode child; the diameter is the larger sprite bound × 3.5 × x scale, e.g.
            // bounds 1 by 2 at scale 0.5 give 2 × 3.5 × 0.5 = 3.5.
            bool doCollision = Possessed != null && !astarObject.transform.FindChild("DoNotErode");
            if (doCollision)
            {
                SpriteRenderer spriteRenderer = Possessed.gameObject.GetComponent<SpriteRenderer>();
                var col = AstarPath.active.astarData.gridGraph.collision;
                col.type = ColliderType.Sphere;
                float diameter = Mathf.Max(spriteRenderer.bounds.size.x, spriteRenderer.bounds.size.y);
                col.diameter = diameter * 3.5f * Possessed.gameObject.transform.localScale.x;
            }
            else
            {
                AstarPath.active.astarData.gridGraph.collision.type = ColliderType.Ray;
            }

            AstarPath.active.Scan();
        }

        public bool Unpossess()
        {
            if (null != this.possessed)
            {
                // Cleared before AStarScan(false), so that scan takes the ray-collision branch.
                this.possessed = null;
                foreach (BoxCollider2D portal in this.portalToEnable)
                {
                    portal.enabled = true;
                }

                Transform normal = this.transform.Find("normal");
                this.AStarScan(false);
                if (null != normal)
                {
                    normal.GetComponent<Renderer>().enabled = true;
                }

                return true;
            }
            return false;
        }

        void Update()
        {
            // unpossessActivated latches until the button goes up, so holding it sends one release
            // request; none is sent while unpossessDisabled is set or animUnPossess is true.
            if (Input.GetKeyDown (KeyCode.Mouse1) && !unpossessActivated && !this.unpossessDisabled)
            {
				this.unpossessActivated = true;
                if (null != this.possessed && !this.possessed.animUnPossess)
                {
                    this.possessed.RemovePossessor();
                }
            }
            
            if (Input.GetKeyUp (KeyCode.Mouse1)){
                this.unpossessActivated = false;
            }
        }

        /// <summary>
        /// The named object must exist and carry a PosessibleComponent; runUnpossesfromGhost needs
        /// the same.
        /// </summary>
        public void runPossesfromGhost(string namePosessible){
            GameObject.Find(namePosessible).GetComponent<PosessibleComponent>().directPossess();
        }

        public void runUnpossesfromGhost(string namePosessible){
            GameObject.Find(namePosessible).GetComponent<PosessibleComponent>().directUnpossess();
        }
    }
}
