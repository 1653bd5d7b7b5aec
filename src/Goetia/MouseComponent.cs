/*
 * Makes a clickable scene object show its own cursor while hovered and open the shared action menu
 * when clicked. The pointer depends on three things together: the hover flag, isEnabled and the
 * collider's enabled state. UpdateCursor applies them, and a coroutine rechecks them every 0.25 s
 * while hovered. A click opens MenuComponent.Instance through OpenActionMenu, which positions the
 * menu and sets up its buttons. Update then closes the menu when a later click lands away from
 * both the action bar and the menu.
 */
using UnityEngine;
using System.Collections;


namespace Goetia{

    public class MouseComponent : MonoBehaviour  {
        public bool disableMarker;
        public string pointerName = "cursor_normal";



		private bool _menuOpen;

		public bool activeMenu = true;

        private Color color;

        private float timerOpen;

        private bool IsEnabled = true;
		
		public bool isEnabled{
            get{
                return IsEnabled;
            }
            set{
                // Only a real change refreshes the cursor; assigning the current value does
                // nothing.
                if(value != IsEnabled){
                    IsEnabled = value;
                    UpdateCursor();
                }
            }
        }

        public bool MenuOpen{
            get{
                return _menuOpen;
            }
        }

        private Collider2D coll;

		private GameObject player;
		private GameObject newCamBox;

        public float distanceMax = 3;

        private bool _tooFar = false;
        private bool tooFar{
            get{
                return _tooFar;
            }
            set{
                if(value != _tooFar){
                    _tooFar = value;
                    if(selected && isEnabled){
                        UpdateCursor();
                    }
                }

            }
        }

        private bool _selected = false;

        /// <summary>
        /// Set by the mouse enter, exit and destroy handlers; like isEnabled, only an actual change
        /// triggers UpdateCursor.
        /// </summary>
        private bool selected{
            get{
                return _selected;
            }
            set{
                if(value != _selected){
                    _selected = value;
                    UpdateCursor();
                }
            }
        }

        /// <summary>
        /// Shows this object's pointer (pointerName tinted with color) only while it is hovered,
        /// the component is enabled and its Collider2D is enabled; any other combination restores
        /// the default pointer through PointerMouseExit. The collider is fetched lazily because
        /// Start and the property setters can call this before coll is assigned.
        /// </summary>
        void UpdateCursor(){
            if(coll == null){
                coll = GetComponent<Collider2D>();
            }

            if(!selected || !isEnabled || !coll.enabled){
		        GameSingleton.Instance.PointerMouseExit();
            }else{
                GameSingleton.Instance.PointerMouseEnter(pointerName, color);
            }
        }

        void OnMouseEnter()
        {
            selected = true;
            // While hovered, the cursor is re-evaluated every 0.25 s, so a collider that gets
            // disabled mid-hover still resets the pointer.
            StartCoroutine("checkCursor");
        }

        void OnMouseExit()
        {
            selected = false;
            StopCoroutine("checkCursor");
        }

        void OnDestroy(){
            // Restores the default pointer if the object is destroyed while hovered; if it was not
            // hovered, the setter does nothing.
            selected = false;
            StopCoroutine("checkCursor");
        }

        IEnumerator checkCursor(){
            while(true){
                UpdateCursor();
                yield return new WaitForSeconds(0.25f);
            }
        }


		public void CloseMenu ()
		{
			// Clears only the local flag; MenuComponent itself is not told to close.
			_menuOpen = false;
		}

        void Start()
        {
			player = GameObject.FindGameObjectWithTag("Player");
 			color = new Color(1.0f, 1.0f, 1.0f);

            // Backing fields are set directly so the setters' cursor refresh is skipped; the
            // single UpdateCursor call below then sets the default pointer, since nothing is
            // hovered yet.
            _selected = false;
            _tooFar = false;

            UpdateCursor();
            coll = GetComponent<Collider2D>();
        }

        void Update()
        {
            // While disabled, the component neither closes its menu nor advances timerOpen.
            if(!isEnabled){
                return;
            }

			Vector3 clickLocation = Camera.main.ScreenToWorldPoint(Input.mousePosition);

			// A click counts only after the menu has been open more than 0.1 s; OpenActionMenu
			// resets timerOpen to 0 on the opening click, so that same press cannot close it again
			// at once.
			if (Input.GetMouseButtonDown (0) && timerOpen > 0.1f && activeMenu && _menuOpen == true) 
			{
                RaycastHit hit;
				// A 3D ray cast along +z from the click's world point; a click on an "ActionBar"
				// collider keeps the menu open.
				Physics.Raycast(clickLocation,Vector3.forward, out hit);
                // Si le clic n'est pas sur la GUI, closeMenu;

                if( hit.collider == null ||  hit.collider.tag != "ActionBar" )
                {
                    // Need to recompute cameraCoordinates
                    float minX = newCamBox.transform.position.x - 0.2f;
                    // The keep-open zone is a 0.4 by 0.4 square centred on the menu object's world
                    // position: for a menu at (1, 2), clicks with x in 0.8..1.2 and y in 1.8..2.2
                    // leave it open.
                    float minY = newCamBox.transform.position.y - 0.2f;
                    float maxX = minX + 0.4f;
                    float maxY = minY + 0.4f;

				    Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

				    if (mousePos.x > maxX || mousePos.x < minX || mousePos.y < minY || mousePos.y > maxY) 
				    {
					    _menuOpen = false; 
                        MenuComponent.Instance.CloseAction();
				    }
                }
			}

			if (_menuOpen) 
			{
				timerOpen += Time.deltaTime;
			}
		}



		void OnMouseDown()
		{
            if(coll == null){
                coll = GetComponent<Collider2D>();
            }

			// Check if MessageBox is here. If so, we leave this function blank
            if(isEnabled && coll.enabled){
    			GameObject messageBox = GameObject.FindGameObjectWithTag("MessageBox");
    			// A menu opens only when no "MessageBox"-tagged object exists, MenuComponent
    			// allows a new one and activeMenu is set.
    			if (messageBox == null && MenuComponent.CanOpenNew && activeMenu) 
    				OpenActionMenu();
            }

        }

         // fonction to be called if you want to "right click" a gameobject
         
        void OpenActionMenu(){
            // The shared MenuComponent is reused: it is opened, placed near the cursor in two
            // clamping passes, pointed at this object, and its buttons are set from the components
            // on this GameObject.
            MenuComponent actionMenu = MenuComponent.Instance;

            // On cherche le "Canvas" correspondant à la camera de la gui, mais ajouté au mouseOver
			newCamBox = actionMenu.gameObject;

			actionMenu.OpenAction();

			Vector3 originalPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);

			float mousePosX = originalPosition.x;
			// First pass, in world coordinates: if x + 50 exceeds half the camera's pixel width
			// (integer division), x is shifted by 50 minus that half; below minus that half, it is
			// raised by the half. With pixelWidth 800 and x = 380, 430 > 400, so x becomes 30. y
			// is handled the same way with pixelHeight.
			float mousePosY = originalPosition.y;

			//Et on le met à la position du clic souris, + un offset pour que l'on aperçoive vraiment le haut gauche du menu		

			//En X
			if  (mousePosX + 50 > (Camera.main.pixelWidth / 2))
				mousePosX +=  50 - Camera.main.pixelWidth / 2;
			
			else if (mousePosX < (-Camera.main.pixelWidth / 2))
				mousePosX += Camera.main.pixelWidth / 2;

			//En Y
			if  (mousePosY + 50 > (Camera.main.pixelHeight /2))
				mousePosY +=  50 - Camera.main.pixelHeight/ 2;
			
			
			else if (mousePosY < (-Camera.main.pixelHeight /2))
				mousePosY += Camera.main.pixelHeight / 2;



			Vector3 newCamBoxPosition = new Vector3 (mousePosX, mousePosY, 0);
			Vector3 newCamBoxScale = new Vector3 (1.5f, 1.5f, 1); 

            // On lui donne la bonne position
			newCamBox.transform.position = newCamBoxPosition;
			newCamBox.transform.localScale = newCamBoxScale;
            
            // Reading back the local position converts the world placement into the parent's space
            // for the second pass; z is forced to 0.
            Vector3 newCamBoxLocalPosition = newCamBox.transform.localPosition;
			newCamBoxLocalPosition.z = 0;

			mousePosX = newCamBoxLocalPosition.x;
			mousePosY = newCamBoxLocalPosition.y;

			GameObject GUI = GameObject.Find("Canvas_UI");

			// En X
			//comparaison avec la taille/résolution de la GUI divisée par 2

			RectTransform GUITransform = GUI.GetComponent<RectTransform> ();

			// The second pass keeps the menu's preferred size inside the canvas sizeDelta. With a
			// canvas width of 800, preferredWidth 200 and local x 350, 350 + 100 > 400, so x
			// becomes 300. The negative edge and y follow the same rule.
			float preferredWidth = newCamBox.GetComponent<UnityEngine.UI.Image> ().preferredWidth;
			float preferredHeight = newCamBox.GetComponent<UnityEngine.UI.Image> ().preferredHeight;

			//on retire pour les diviser par 2 la taille 
			if (mousePosX + (preferredWidth / 2) > GUITransform.sizeDelta.x / 2)
				mousePosX = GUITransform.sizeDelta.x/2 - (preferredWidth / 2);
			
			else if (mousePosX - (preferredWidth / 2) < -GUITransform.sizeDelta.x / 2)
				mousePosX = -GUITransform.sizeDelta.x/2 + (preferredWidth / 2);

			//En Y
			if  (mousePosY + (preferredHeight / 2) > (GUITransform.sizeDelta.y) / 2)
				mousePosY = GUITransform.sizeDelta.y/2 - (preferredHeight /2);
			
			
			else if (mousePosY - (preferredHeight / 2) < -GUITransform.sizeDelta.y /2)
				mousePosY = -GUITransform.sizeDelta.y /2 + (preferredHeight /2);

			newCamBoxLocalPosition.x = mousePosX;
			newCamBoxLocalPosition.y = mousePosY;

			newCamBox.transform.localPosition = newCamBoxLocalPosition;

			actionMenu.SelectedObject = this;

			MenuButtonComponent[] menuButtons = newCamBox.GetComponentsInChildren<MenuButtonComponent> ();
            PosessibleComponent posComponent = gameObject.GetComponent<PosessibleComponent> ();
            ActionComponent actionComponent = gameObject.GetComponent<ActionComponent>();
			MessageBoxComponent messageComponent = gameObject.GetComponent<MessageBoxComponent>();

			foreach (MenuButtonComponent menuButton in menuButtons) {
                if (menuButton.name == "Posses")
                {
                    // Possession is offered only when the player possesses nothing or an object
                    // with this object's name, any GoetiaComponent reports isPossessible, and a
                    // PosessibleComponent exists with possesDisabled unset; every other case greys
                    // the button out.
                    PosessibleComponent currentlyPossessed = player.GetComponent<PossessorComponent>().Possessed;

                    GoetiaComponent goetiaComponent = GetComponent<GoetiaComponent>();
                    bool isPossessible = true;
                    if (goetiaComponent != null) {
                        isPossessible = goetiaComponent.isPossessible;
                    }

					if (currentlyPossessed == null || currentlyPossessed.name == gameObject.name) {
						if (isPossessible) {
							menuButton.interactable = posComponent != null;
							if (posComponent != null) {
								menuButton.interactable = !posComponent.possesDisabled;
							}
							continue;
						}
					}
                    menuButton.interactable = false;
                }
                if (menuButton.name == "Action"){
                    // Action and Look follow one rule: the button is interactable only if the
                    // matching component exists and its own disabled flag is false. Buttons with
                    // other names are left untouched.
                    menuButton.interactable = actionComponent != null;
                    if(actionComponent != null){
                        menuButton.interactable = !actionComponent.actionDisabled;
                    }
                    
                }
                
                if (menuButton.name == "Look")
                {
                    menuButton.interactable = messageComponent != null;
                    if(messageComponent != null){
                        menuButton.interactable = !messageComponent.messageBoxDisabled;
                    }
                }

				
			}

			// Marks the menu open and restarts the grace timer that Update checks before honouring
			// a closing click.
			_menuOpen = true;

			timerOpen = 0;
        }
    }

}
