/*
 * Detects letters for the Ouija planchette. When its trigger overlaps a letter collider whose
 * parent is named "abraham" while the drag's mouse is up, it sends the letter's name to
 * MiniGameDragNDropOuiJa and plays a light spot on it. It then ignores letters until the mouse
 * goes down again, so each release reads one letter. Idle light cursors are reused, and a new one
 * is cloned when all are busy.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Goetia
{
    public class OuiJaDetectLetter : MonoBehaviour
    {
        public OuijaLightCursor lightCursor;
        public bool disable;

        private List<OuijaLightCursor> lightCursors;
        private bool takeInput = true;
        private MiniGameDragNDropOuiJa drag;

        void Start()
        {
            this.drag = transform.parent.GetComponent<MiniGameDragNDropOuiJa>();
            this.lightCursors = new List<OuijaLightCursor>();
            this.lightCursors.Add(lightCursor);
            
        }

        void Update()
        {
            // Detection starts again once a new drag begins.
            if(!takeInput && !drag.MouseIsUp && !disable)
            {
                takeInput = true;
            }
        }
        
        void OnTriggerStay2D(Collider2D other)
        {
            if(takeInput && drag.MouseIsUp && other.transform.parent.name == "abraham" && !disable)
            {
                takeInput = false;
                bool launch = false;
                // The spot angle is 13 degrees, doubled to 26 for the "_" and "-" colliders.
                float spotAngle = 13;

                if(other.name == "_" || other.name == "-")
                {
                    spotAngle *= 2;
                }

                foreach (OuijaLightCursor cursor in this.lightCursors)
                {
                    if (!cursor.isPlaying)
                    {
                        cursor.playAnimation(other.transform.position, spotAngle);
                        launch = true;
                        break;
                    }
                }
                if (!launch)
                {
                    // The clone is parented to the detector's grandparent, reset to intensity 0
                    // and placed at the template's position before playAnimation moves it. It
                    // joins the pool, so the pool grows to the largest number of animations
                    // running at once.
                    GameObject clone = Instantiate(lightCursor.gameObject);
                    clone.transform.SetParent(this.transform.parent.parent);
                    OuijaLightCursor cursor = clone.GetComponent<OuijaLightCursor>();

                    cursor.reset();
                    clone.transform.position = lightCursor.gameObject.transform.position;
                    cursor.playAnimation(other.transform.position, spotAngle);
                    this.lightCursors.Add(cursor);
                }
                // The letter sent is the collider's object name.
                this.transform.parent.GetComponent<MiniGameDragNDropOuiJa>().updateCurrentWord(other.name);
            }
        }
    }
}
