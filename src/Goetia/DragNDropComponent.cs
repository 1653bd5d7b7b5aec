/*
 * Lets the player drag an object and snap it onto a location tagged MiniGameLocation whose name
 * contains this object's name. OnMouseDrag moves the object and clears isOk. OnMouseUp sets
 * mouseIsUp, which lets OnTriggerStay2D accept a touching location, and sends the object back to
 * its start if it is dropped outside the parent's BoxCollider2D. Accepting a location sets
 * correctLocation and isOk, then setToCorrectPosition snaps the object there and, unless
 * dontDisableDrapNDrop is set, locks it. With clickRotateObject set, a click shorter than 0.2 s
 * rotates the object instead of dragging it.
 */
using System;
using System.Linq;
using UnityEngine;
using Goetia;

namespace Goetia
{
    public class DragNDropComponent : MonoBehaviour
    {
        /// <summary>
        /// The location the object snaps to. setToCorrectPosition reads it, so it must be set
        /// before that call.
        /// </summary>
        public GameObject correctLocation;

        public bool dontDisableDrapNDrop;

        public bool playSoundWhenInGoodSpot;

        public bool disableDetection;
		public bool activeEnigmaOnDrag;
		public EnigmaComponent enigmaToActivate;
        /// <summary>
        /// Read by DetectorComponent and the multi-location subclass: when it is set, only this
        /// location sets isOk.
        /// </summary>
        public GameObject realCorrectLocation;

        protected Vector3 screenPoint;
        protected Vector3 offset;
        protected Vector3 curScreenPoint;
        protected Vector3 curPosition;

        /// <summary>
        /// True from mouse release until a location accepts the object. This keeps a location from
        /// grabbing the object while it is still being dragged.
        /// </summary>
        protected bool mouseIsUp = false;

        protected bool disableDragNDrop = false;

        public bool disableColliderWhenOk = false;
        public bool isOk = false;

        public bool clickRotateObject;

        /// <summary>
        /// When set, a location already held by any object in movables is refused, and this object
        /// returns to initPos.
        /// </summary>
        public bool disableTooObjectInTheSameSpot;

        public bool decreaseLayerIfOk;

        protected BoxCollider2D parentCollider;
        protected Vector3 initPos;

        public bool MouseIsUp
        {
            get { return mouseIsUp; }
            set { mouseIsUp = value; }
        }

        public bool DisableDragNDrop
        {
            get { return disableDragNDrop; }
            set { disableDragNDrop = value; }
        }

        public bool IsOk
        {
            get { return isOk; }
        }
		protected bool mouseDown = false;
        /// <summary>
        /// Seconds the mouse has been held, counted in Update only when clickRotateObject is set.
        /// It is used to tell a click from a drag.
        /// </summary>
        protected float timeClickOld = 0;
        public DragNDropComponent[] movables;
		private Vector3 origin;

        public virtual void Start()
        {
            // The object needs a parent with a BoxCollider2D, whose area limits where a drop is
            // kept.
            parentCollider = transform.parent.GetComponent<BoxCollider2D>();
            initPos = transform.position;
            
            audioSource = GetComponent<AudioSource>();
        }
		void Update(){
			if (mouseDown && clickRotateObject) {
				timeClickOld += Time.deltaTime;
			}
		}
		private AudioSource audioSource;
		public virtual void OnMouseDown()
		{
			mouseDown = true;
			timeClickOld = 0;
			// Raises the sorting order while the object is held so it draws above its neighbours.
			// OnMouseUp lowers it again.
			SpriteRenderer sr = GetComponent<SpriteRenderer>();
			if (sr != null)
			{
				sr.sortingOrder = sr.sortingOrder + 1;
			}
		}

        public virtual void OnMouseUp()
        {
			mouseDown = false;
			SpriteRenderer sr = GetComponent<SpriteRenderer>();
			if (sr != null)
			{
				sr.sortingOrder = sr.sortingOrder - 1;
			}
			// Example: a press held for 0.1 s rotates the object 90 degrees about z on release. A
			// press of 0.2 s or more does not rotate it.
			if (clickRotateObject && timeClickOld < 0.2f) {
				transform.Rotate(new Vector3(0,0,90));
			}
            if (!mouseIsUp)
            {
                mouseIsUp = true;
            }
            //check if don't go too far
            if (curPosition.x < transform.parent.position.x - parentCollider.size.x / 2 || curPosition.x > transform.parent.position.x + parentCollider.size.x / 2 || curPosition.y < transform.parent.position.y - parentCollider.size.y / 2 || curPosition.y > transform.parent.position.y + parentCollider.size.y / 2 )
            {
                // curPosition is the last dragged position, checked against a box of the
                // collider's size centred on the parent's position. A drop outside that box
                // returns the object to where Start found it.
                transform.position = initPos;
            }
           
        }
		

        public virtual void OnMouseDrag()
        {
            if (!disableDragNDrop)
			{
				// With clickRotateObject set, dragging starts only after 0.2 s of holding, so
				// short clicks leave the object where it is.
				if (clickRotateObject == false || (clickRotateObject == true && timeClickOld > 0.2f) )
				{
	                if (mouseIsUp == true)
	                {
	                    mouseIsUp = false;
	                }
	                isOk = false;
					if(disableTooObjectInTheSameSpot)
					{
						correctLocation = null;
					}
	                // Only x and y of the mouse's world point are used; the object keeps its own
	                // z.
	                curPosition = (Camera.main).ScreenToWorldPoint(Input.mousePosition);
		
	                transform.position = new Vector3(curPosition.x, curPosition.y, transform.position.z);
					if(activeEnigmaOnDrag)
					{
						// This runs on every frame of the drag, not just once.
						enigmaToActivate.activTrigg();
					}
				}
            }
        }
		
        void OnTriggerStay2D(Collider2D other)
        {
            // Accepts at most one location per release: success clears mouseIsUp and sets isOk, so
            // later frames of contact are ignored.
            if (!isOk && !disableDetection && mouseIsUp && other.tag == "MiniGameLocation" && other.name.Contains(gameObject.name))
            {
                if (disableTooObjectInTheSameSpot)
                {
                    
                    bool isCorrect = true;
                    // Every entry is checked with no early exit; a single holder is enough to
                    // refuse the spot.
                    foreach (DragNDropComponent dnd in movables)
                    {
                        if (dnd.correctLocation == other.gameObject)
                        {
                            isCorrect = false;
                        }
                    }
                    if (isCorrect)
                    {
                        correctLocation = other.gameObject;
                        mouseIsUp = false;
                        isOk = true;
                        Debug.Log("icila");
                        if (playSoundWhenInGoodSpot)
                        {
							audioSource.Play();
                        }
                        
                        if (disableColliderWhenOk)
                        {
                            GetComponent<Collider2D>().enabled = false;
                        }
                        setToCorrectPosition();
                    }
                    else
                    {
                        // Refused: the object goes back to its start. mouseIsUp stays true, so
                        // another location it touches can still accept it.
                        transform.position = initPos;
                    }
                }
                else
                {
                    correctLocation = other.gameObject;
                    mouseIsUp = false;
                    isOk = true;
                    Debug.Log("ici");
                    if (playSoundWhenInGoodSpot)
                    {
						audioSource.Play();
                    }
                        
                    if (disableColliderWhenOk)
                    {
                        GetComponent<Collider2D>().enabled = false;
                    }
                    setToCorrectPosition();
                }
                
            }
        }

        public void setToCorrectPosition()
        {
            setToCorrectPosition(false);
        }

        /// <summary>
        /// DetectorComponent passes true. This class's own trigger plays the sound itself and uses
        /// the overload that passes false, so the sound is not played twice.
        /// </summary>
        public void setToCorrectPosition(bool checkIfPlaySound)
        {
            if (checkIfPlaySound && playSoundWhenInGoodSpot)
            {
				audioSource.Play();
            }

            if (!dontDisableDrapNDrop)
            {
                disableDragNDrop = true;
                // Setting disableDragNDrop and removing the Rigidbody2D lock the piece:
                // OnMouseDrag ignores it and physics no longer moves it.
                Destroy(gameObject.GetComponent<Rigidbody2D>());
            }
            gameObject.transform.position = new Vector3(correctLocation.transform.position.x, correctLocation.transform.position.y, transform.position.z);
            // Snaps to the location's x and y but keeps this object's z, and clears any rotation
            // left by clicks.
            gameObject.transform.localRotation = Quaternion.identity;
        }

    }
}
