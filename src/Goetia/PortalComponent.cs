/*
 * Turns a clicked object into a level exit. A click that no menu, message box or cutscene blocks
 * first checks the possessed object against limitToObjects and excludeObjects, and shows a message
 * if it may not pass. Otherwise it sends the ghost toward the side named in the portal's name, and
 * about one second later Update calls GameSingleton.OnPortalClick with the portal's name and
 * nextLevel. A portal tied to enigmaName gets its unlocked setup from IsEnigmaTriggered, either at
 * Start or when GameDataManager reports that enigma.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Goetia {
	public class PortalComponent : MonoBehaviour {

		public List<string> excludeObjects; //liste des objets exclus
		public List<string> limitToObjects; //liste des objets autoriser parmit toute la liste d'object
		public bool unpossesObject = false;
		public string nextLevel = string.Empty;
		public string enigmaName;  //nom de l'enigme par exemple : GoDown au lieu de MatEnigma101
		public bool canIPassWithObject = true;
		public bool enigmaBlockDoor=false;
		public string cursorName;
		public bool isTooFar=false;
		/// <summary>
		/// Set when a click starts the transition; while it is true, later clicks no longer reach
		/// the limit, exclude and transition checks.
		/// </summary>
		private bool firstClick=false;
		public string incorrectItemMessageId = "toobig";		
		public string excludedItemMessageId = "excluded";
		public bool changeBackgroundLayer=false;
		public bool isActive = true;
		public SpriteRenderer[] backgroundToChange;       

		GameObject player;
		GameDataManager gameDataManager;
		bool goNextLvl = false;
		public bool mapPortal = false;
		float timerGhostOutScreen = -1f;
		BoxCollider2D collider2d;
		GhostieComponent ghost;
		PossessorComponent possessor;
		MessageBoxComponent messageBox;

		public Transform[] targetTransitionTransforms;

		public static PortalComponent currentlyActive = null;
		
		// Use this for initialization
		void Start () {
			player = GameObject.FindGameObjectWithTag ("Player");
			gameDataManager = GameSingleton.Instance.GameDataManager;
			collider2d = GetComponent<BoxCollider2D>();
			messageBox = GetComponent<MessageBoxComponent> ();
			ghost = player.GetComponent<GhostieComponent> ();
			possessor = player.GetComponent<PossessorComponent> ();

			if (gameDataManager == null) {
				Debug.LogError("Missing GameDataManager");
			}

			// IsEnigmaTriggered is also called here for its effects, so an enigma that is already
			// solved unlocks the portal at Start and no listener is added.
			if (enigmaName!=string.Empty && gameDataManager!= null && !IsEnigmaTriggered()) {
				gameDataManager.OnEnigmaUpdated.AddListener (EnigmaUpdatedCallback);}
		}

		private void EnigmaUpdatedCallback(string e ){

			if( e == enigmaName && IsEnigmaTriggered ())
				gameDataManager.OnEnigmaUpdated.RemoveListener(EnigmaUpdatedCallback);			
		}

		private void OnDestroy(){
			gameDataManager.OnEnigmaUpdated.RemoveListener(EnigmaUpdatedCallback);
		}

		/// <summary>
		/// Returns whether enigmaName is recorded and, if so, applies the unlocked setup:
		/// re-enables passing and the collider when enigmaBlockDoor is set, swaps the cursor,
		/// removes the InstantMessageComponent and marks the portal active. The rename matters
		/// because HandleTransitionStart picks the direction from the name, and goDown contains
		/// Down while goTop contains Top.
		/// </summary>
		private bool IsEnigmaTriggered(){
			if (gameDataManager.Enigmas.Contains (enigmaName))
			{
				if(enigmaBlockDoor){
					canIPassWithObject=true;
					collider2d.enabled=true;}
				gameObject.GetComponent<MouseComponent>().pointerName=cursorName;
				Destroy (gameObject.GetComponent<InstantMessageComponent>());

				if (cursorName.Contains("down")){
					name="goDown";}
				else if (cursorName.Contains("top")){
					name="goTop";}

				isActive=true;
				return true;}

			return false;
		}

		// Update is called once per frame
		void Update () {
			
			// Fires on the first frame after the count passes one second, about 61 frames after
			// PrepareTransition at 60 frames per second; resetting to -1 makes it fire once.
			if(timerGhostOutScreen > 1f)
			{
				timerGhostOutScreen = -1f;
				Utils.resetCaller();
				GameSingleton.Instance.OnPortalClick(name, nextLevel);
			}
			else if(timerGhostOutScreen >= 0f)
			{
				timerGhostOutScreen += Time.deltaTime;
			}
			
			// While anything is possessed and this portal forbids passing with an object, its
			// collider is handed to the possessor through addPortalToEnabled and switched off, so
			// the portal cannot be clicked.
			if(collider2d.enabled==true && possessor.Possessed !=null && canIPassWithObject==false){
				possessor.addPortalToEnabled(collider2d);
				collider2d.enabled=false;
			}
		}

		void OnMouseDown () {

			if(CutSceneComponent.InCutscene)
			{
				return;
			}

			var messBox = GameObject.FindGameObjectWithTag ("MessageBox");

			// The single & is a plain logical AND on two bools here. mapPortal bypasses the
			// activity, distance, menu and message box checks, but not firstClick.
			if (!firstClick && ((isActive && !isTooFar && !MenuComponent.Active & messBox == null) || mapPortal)) {
				
				if (unpossesObject && possessor.Possessed != null) {
					possessor.Possessed.RemovePossessor ();
				}

				// While this portal's own box is off, a non-empty limitToObjects admits only the
				// listed names and excludeObjects turns listed names away, silently if
				// excludedItemMessageId is empty. Neither message branch sets firstClick, so the
				// player can click again.
				if (possessor.Possessed != null && limitToObjects.Count > 0 && !limitToObjects.Contains (possessor.Possessed.name) && !messageBox.BoxOn) {
					
					messageBox.Display (string.Empty, incorrectItemMessageId);
					firstClick = false;
					
				} else if (possessor.Possessed != null && excludeObjects.Contains (possessor.Possessed.name) && !messageBox.BoxOn) {

					if (excludedItemMessageId != string.Empty) {
						messageBox.Display (string.Empty, excludedItemMessageId);
						firstClick = false;
					}
					
				} else {

					Utils.enableDisableObject (0, gameObject.GetHashCode ().ToString ());
					currentlyActive = this;					
					firstClick = true;					
					HandleTransitionStart ();
				}
				
				return;
			}
			
			if (!mapPortal && isActive && !isTooFar && !MenuComponent.Active && messBox == null)
			{
				if (!firstClick && !goNextLvl)
				{
					var mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
					var playerObj = GameObject.FindWithTag("Player");
					RaycastHit2D hit;
					
					var direction = (Vector2)playerObj.transform.position - (Vector2)transform.position;
					var shifter = new Vector2(0f, 0f);
					if (direction.x < 0.0f)
					{
						shifter.x = 1f;
					}
					else if (direction.x > 0.0f)
					{
						shifter.x = -1f;
					}
					if (direction.y < 0.0f)
					{
						shifter.y = 1f;
					}
					else if (direction.y > 0.0f)
					{
						shifter.y = -1f;
					} // Se decaller de 1f dans le sens de la direction pour éviter de toucher les colliders du joueur

					hit = Physics2D.Raycast(playerObj.transform.position, shifter, direction.magnitude, 1 << 27); // Raycast pour ne pas depossess lors d'un portal a gauche ou a droite & ne pas depossess non plus mais passer a travers depuis portal haut / bas
					if (possessor.Possessed == null && hit.collider == null)
					{
						playerObj.transform.position = new Vector3(mousePos.x, mousePos.y, playerObj.transform.position.z);
					}
					else if (hit.collider != null)
					{
						playerObj.transform.position = new Vector3(hit.collider.transform.position.x, hit.collider.transform.position.y, playerObj.transform.position.z);
					}
				}
				
				firstClick = true;
			}
		}

		private void HandleTransitionStart()
		{
			var messBox = GameObject.FindGameObjectWithTag("MessageBox");
			var actionBar = GameObject.FindGameObjectWithTag("ActionBar");

			if (messBox == null && actionBar == null || mapPortal)
			{
				int dir = 0;

				GameSingleton.Instance.PositionGhost = float.NaN;

				// The first matching word wins, so a name containing both Left and Down heads
				// left. A map portal with no such word keeps 0; any other portal gets 5, which
				// walks the ghost to the portal before the transition.
				if (name.Contains("Left"))
				{
					dir = 2;
				}
				else if (name.Contains("Right"))
				{
					dir = 1;                     // heading enum
				}
				else if (name.Contains("Top"))
				{
					dir = 3;
				}
				else if (name.Contains("Down"))
				{
					dir = 4;
				}
				else if(!mapPortal)
				{
					dir = 5;
				}
				
				// nextLevel starts as an empty string, so this throws only when it has been set to
				// null.
				if (nextLevel == null)
				{
					throw new System.Exception("Portal must have a level name");
				}

				if(player!=null){
					Vector3 dirv = Vector3.zero;
					if(dir == 1)
					{
						dirv = new Vector3(1, 0, 0);
					}
					else if(dir == 2)
					{
						dirv = new Vector3(-1, 0, 0);
					}
					else if(dir == 3)
					{
						dirv = new Vector3(0, 1, 0);
					}
					else if(dir == 4)
					{
						dirv = new Vector3(0, -1, 0);
					}

					ghost.isTargetLocked = true;
					// Locks the ghost onto a point five units past the portal in the chosen
					// direction; for example, a Left portal at (10, 2, 0) targets (5, 2, 0), while
					// codes 0 and 5 target the portal itself.
					ghost.Target = this.transform.position + dirv * 5;
					possessor.unpossessDisabled = true;

					if (ghost != null){
						if(dir == 5)
						{
							ghost.disabled = true;
						}
						else
						{
							ghost.Dir=dir;
						}
					}
					if(dir != 5) 
					{
						PrepareTransition(dir);
					} 
					else 
					{
						StartCoroutine(MoveThenPrepareTransition(gameObject.transform.position, 5));
					}
				}
			}
		}
		
		private void PrepareTransition(int dir) {
			// Starting the timer here schedules the level change in Update about one second later.
			// Sound 5 plays for every direction code except 0, and sound 6 plays for map portals
			// with code 0.
			timerGhostOutScreen = 0;
			if(changeBackgroundLayer){
				putBackgroundInForeground();}
			
			var playerObj = GameObject.FindWithTag("Player");
			var characSound = playerObj.GetComponent<CharacterSoundComponent>();
			if(characSound != null)
			{
				if(dir != 0)
					characSound.playSound(5, 0.025f);
				else
					characSound.playSound(6, 0.025f);
				
			}
			
			goNextLvl=true;
		}
		
		private IEnumerator MoveThenPrepareTransition(Vector3 target, int dir)
		{
			// Distances use only x and y. The loop stops within 0.2 units, or when a step fails to
			// bring the ghost closer, so a blocked ghost cannot loop forever; if each step moves
			// the full 0.15, a start 1.0 away ends after six steps at about 0.1.
			float d = Vector2.Distance (target, player.transform.position);
			float lastD = Mathf.Infinity;
			while(d > 0.2f && d < lastD)
			{
				lastD = d;
				var vecLine = (target - player.transform.position);
				ghost.TranslateSelf(vecLine.normalized * 0.15f);
				d = Vector2.Distance (target, player.transform.position);
				yield return null;
			}
			yield return null;
			if (player != null)
			{
				possessor.unpossessDisabled = true;
				if (ghost != null)
				{
					ghost.disabled = false;
					ghost.Dir = dir;
				}
			}
			
			PrepareTransition (dir);
		}

		private void putBackgroundInForeground(){
			for(int i=0; i<backgroundToChange.Length; i++){
				if(backgroundToChange[i].sortingLayerName=="Background"){
					backgroundToChange[i].sortingLayerName="Foreground";}}}

	}
}
