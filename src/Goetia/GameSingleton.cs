/*
 * Keeps one game controller alive across scene loads and runs level changes, edge-hover camera
 * scrolling, cursor tinting, saving and restoring of objects, and the pause, map, codex and
 * journal overlays. When a scene finishes loading, OnLevelWasLoaded reads the level's
 * "_controller" LevelInfo, creates the ghost player if needed, places the camera from the entry
 * portal, restores saved objects and solved enigmas, then works out the scroll limits. Update
 * counts time since arrival and polls the keyboard shortcuts; once the fader reports its scene has
 * ended, it loads _nextLevelName. FixedUpdate then scrolls the camera inside the level bounds.
 * GoToLevel and the menu exits hand objects to gameDataManager before setting _nextLevelName, so
 * LoadGame must have run first. Overlay flags are cleared by a 0.1 s coroutine, and
 * waitCoroutineEnd blocks a second close until that coroutine has finished.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

namespace Goetia{
    
    /// <summary>
    /// Singleton de la gestion de la logique du jeu.
    /// </summary>
    public class GameSingleton : MonoBehaviour
    {
		/// <summary>
		/// Nom du niveau de depart (controller de ce niveau hérite de la class globalInfos
		/// </summary>
		public string startLevelName;
		
		/// <summary>
		/// When true, FixedUpdate skips Scroll, but a pending rebound still runs.
		/// </summary>
		public bool disableScrolling = false;
		
		/// <summary>
		/// When true, Update skips MenuListener, so Escape, Tab, J and C do nothing.
		/// showMapAnimSigil sets it; closeMapSigil and GoToLevel clear it.
		/// </summary>
		public bool disableHUD = false;
		
		/// <summary>
		/// Permet de savoir si le codex est en mode zoom, et ainsi afficher ou non le message d'aide
		/// </summary>
		private bool isZoomOn = false;
		/// <summary>
		/// When true, Escape and C quit the codex "zoom" child instead of hiding the whole panel.
		/// </summary>
		public bool IsZoomOn{get{return isZoomOn;} set{isZoomOn = value;}}		
		
        /// <summary>
        /// Panels looked up by name at each level load. EscBehaviour falls back to "menuGameObject"
        /// if the menu lookup found nothing.
        /// </summary>
        private GameObject menuGameObject;
        private  GameObject codexGameObject;
		private GameObject journalGameObject;
		/// <summary>
		/// Copied from _nextLevelName only once a level with a controller and a non-empty next name
		/// has loaded. It stays null before that, which OnApplicationQuit checks.
		/// </summary>
		private string _currentLevelName;
		public string CurrentLevelName{get{return _currentLevelName;}} // currentLevelName represente le niveau actuel physiquement chargé
		/// <summary>
		/// LevelInfo of the scene's "_controller" object; noFog and echelleGhost are read from it.
		/// </summary>
		private LevelInfo info;
		/// <summary>
		/// Set on portal arrival so PointerMouseEnter ignores cursor changes until Update sees
		/// timer pass 0.5 s.
		/// </summary>
		private bool disableRefreshCursor;
		
		private string _nextLevelName; 
		public string NextLevelName {get {return _nextLevelName;} set{ _nextLevelName = value;}} // nextLevelName represente le niveau qui sera chargé apres le clic sur un portail
		/// <summary>
		/// Ghost offset along the portal edge, in the units of the level being left.
		/// MoveCameraFromPortal scales it by info.echelleGhost. The float default is 0, so an unset
		/// value adds nothing, and NaN skips the offset.
		/// </summary>
		private float _positionGhost;
		public float PositionGhost {set{_positionGhost = value;}}
		/// <summary>
		/// Name of the portal the ghost left through. It is used to find the entry point in the
		/// next scene and cleared after that lookup.
		/// </summary>
		private string _fromPortal;
		
		/// <summary>
		/// Lorsqu'on change de level, si l'object possédé par l'utilisateur doit faire parti du prochain level,
		/// on place ice son identifiant, afin de retrouver et de reposséder cet object.
		/// </summary>
		private string _objectIdToTransfert;
		
		/// <summary>
		/// Permet d'attendre qu'une coroutine soit finit afin d'éviter un round trip.
		/// </summary>
		private bool waitCoroutineEnd = false;
		
		/// <summary>
		/// Instantiated from "Prefabs/graphic/ghostie" whenever this reference is null at level
		/// load.
		/// </summary>
		private GameObject _player;
		
		
		/// <summary>
        /// ghost fait parti du même jeu, il est chargé dynamiquement et est unique
        /// </summary>
        private GhostieComponent _ghost;
        /// <summary>
        /// Fetches GhostieComponent from _player lazily. It fetches again while the cached value
        /// compares equal to null, and returns null while there is no player.
        /// </summary>
        protected GhostieComponent Ghost
        {
            get
            {
                if (_ghost == null && _player != null)
                {
                    _ghost = _player.GetComponent<GhostieComponent>();
                }
                return _ghost;
            }
        }
        /// <summary>
        /// Resources path of the current cursor texture, "Cursor/" plus its name.
        /// </summary>
        private string texturePath;

        /// <summary>
        /// Null until LoadGame runs. OnLevelWasLoaded, GoToLevel, the menu exits, InitEnigmas and
        /// MenuListener's Tab test all dereference it.
        /// </summary>
        private GameDataManager gameDataManager = null;
		public GameDataManager GameDataManager{get{return gameDataManager;}}
        /// <summary>
        /// Requests a faded transition. Update polls the fader each frame while this is true and
        /// loads _nextLevelName once the fader reports it is done.
        /// </summary>
        private bool islevelChanging = false;
        /// <summary>
        /// Objects tagged "Parallax", collected at each load. Scroll moves each one by the same
        /// delta as the camera.
        /// </summary>
        private GameObject[] parallaxingObjects;
        /// <summary>
        /// Seconds since Start or since the last portal arrival (MoveCameraFromPortal resets it).
        /// Under 0.5 s Update pins the camera to startPoint, and Scroll does not move parallax.
        /// </summary>
        private float timer = 0.0f;
		/// <summary>
		/// Scroll speed multiplier. SetTimerScroll ramps it up to a cap of 0.6 while the mouse is
		/// in an edge zone, and Scroll lets it run down after the mouse leaves.
		/// </summary>
		private float timerScroll = 0.0f;
		/// <summary>
		/// Entry point found on portal arrival. MoveCameraFromPortal moves it onto the clamped
		/// camera position, so Update's hold keeps the camera there.
		/// </summary>
		private GameObject startPoint;
		public GameObject StartPoint {get{return startPoint;}}

        /// <summary>
        /// Camera step computed by Scroll. Once past Scroll's early returns, both are reset to zero
        /// on every call.
        /// </summary>
        private float x = 0.0F;
        private float y = 0.0F;
        /// <summary>
        /// cursorImage is the texture currently tinted in place, and oldPixels holds its untinted
        /// pixels. ChangeCursor uses them to restore the texture before tinting the next one.
        /// </summary>
        private Texture2D cursorImage;
		private Texture2D cursorTexture;
		private Color[] oldPixels;
		
        /// <summary>
        /// Level bounds in world units, read from the "bottomLeft" and "topRight" markers. They
        /// keep the previous level's values if a scene lacks either marker.
        /// </summary>
        private double camMinX;
        private double camMaxX;
        private double camMinY;
        private double camMaxY;

        /// <summary>
        /// Screen-pixel edge zones, each 10% of the width or height in from an edge. At 1920×1080:
        /// minLeft 192, maxRight 1728, minDown 108, maxTop 972.
        /// </summary>
        private double minLeft;
        private double maxRight;
        private double maxTop;
        private double minDown;

        /// <summary>
        /// isMenuOn and isCodexOn are closed through delayUiOn. isMapOn is public and also set
        /// directly by the map sigil methods.
        /// </summary>
        private bool isMenuOn = false;
        private bool isCodexOn = false;
        public bool isMapOn = false;
		
		/// <summary>
		/// Divisor for the scroll ramp. At 60 fps each edge frame adds about 0.0167/4 ≈ 0.0042, so
		/// reaching the 0.6 cap takes about 144 frames, roughly 2.4 s.
		/// </summary>
		private int rapportScroll = 4;
		
        /// <summary>
        /// menu is the pause panel last opened by EscBehaviour. codex is whichever panel ShowPanel
        /// last opened, the codex or the journal.
        /// </summary>
        private GameObject menu;
        private GameObject codex;
		
		/// <summary>
		/// Recreated empty at each level load, and by ShowPanel when both are null.
		/// </summary>
		protected List<BoxCollider2D> portalToEnable;
		protected List<Collider2D> objectsToEnable;
		/// <summary>
		/// Requests one ReboundCamera in the next FixedUpdate. Awake sets it, and Update sets it on
		/// every frame of the first 0.5 s after arrival.
		/// </summary>
		private bool reboundNeeded = false;
		/// <summary>
		/// Set at load when the level span on that axis fits inside the view. Scroll then zeroes
		/// that axis and ReboundCamera skips it.
		/// </summary>
		private bool disableHorizontalScroll;
		private bool disableVerticalScroll;
		
		public double CamMinX { get { return camMinX; }}
		public double CamMaxX { get { return camMaxX; }}
		public double CamMinY { get { return camMinY; }}
        public double CamMaxY { get { return camMaxY; }}
		
		/// <summary>
		/// Tint multiplied into every cursor pixel by ChangeCursor.
		/// </summary>
		private Color colorPointer = new Color (1.0f, 1.0f, 1.0f);

        /// <summary>
        /// Static, so it is shared across instances. Start sets it, and it stays true for 0.3 s,
        /// blocking camera steps while the scroll ramp still runs.
        /// </summary>
        private static bool firstMove = true;

        /// <summary>
        /// Resources folder prefix for cursor textures.
        /// </summary>
        private static string BASE_TEXTURE = "Cursor/";

        /// <summary>
        /// Per-frame camera steps before timerScroll scaling. A diagonal uses 0.195 on both axes, a
        /// combined length of about 0.276.
        /// </summary>
        private static float ValDeplacement = 0.2f;
        private static float ValDeplacementDiag = 0.195f;

		#region Singleton boilerplate

		/// <summary>
		/// Holds the first GameSingleton to wake. Later copies found in loaded scenes destroy their
		/// own GameObject in Awake.
		/// </summary>
		private static GameSingleton instance = null;
		public static GameSingleton Instance {
			get {
				return instance;
			}
		}

        /// <summary>
        /// Pairs an achievement with the enigma ids that must all be solved to unlock it.
        /// </summary>
        private class AchievementUnlock
        {
            public Achievement achievement;
            public string[] enigmasRequired;

            public AchievementUnlock(Achievement a, string[] enigmas)
            {
                achievement = a;
                enigmasRequired = enigmas;
            }
        }

        /// <summary>
        /// Checked by LoadGame's listener on each enigma update. An entry with a single id unlocks
        /// as soon as that id is reported.
        /// </summary>
        private static AchievementUnlock[] unlocks = new AchievementUnlock[]
        {
            new AchievementUnlock(Achievement.Freed, new string[] { "01_04_bureau_E05", "03_14_CHAMBRE-ALEXANDER_E01",
                "01_16_CHAMBRE-GABRIEL_E02", "04_13_CATACOMBES_E01", "02_15_TOMBEAU_E01", "01_38_CABINET OF CURIOSITIES_E02" }),
            new AchievementUnlock(Achievement.Eldwitch, new string[] { "02_15_TOMBEAU_E01" }),
            new AchievementUnlock(Achievement.Catacombs, new string[] { "04_13_CATACOMBES_E01" }),
            new AchievementUnlock(Achievement.Oakmarsh, new string[] { "03_14_CHAMBRE-ALEXANDER_E01" }),
            new AchievementUnlock(Achievement.Labyrinth, new string[] { "01_16_CHAMBRE-GABRIEL_E02" }),
            new AchievementUnlock(Achievement.Family, new string[] { "01_11_NEXUS_E07", "01_11_NEXUS_E09", "01_11_NEXUS_E08",
                "01_11_NEXUS_E10"}),
        };

		/// <summary>
		/// Runs on every instance, including duplicates about to destroy themselves. It needs a
		/// "Canvas_UI" object with a Canvas, or the lookup throws.
		/// </summary>
		private void Awake () {
            GameObject.Find("Canvas_UI").GetComponent<Canvas>().worldCamera = Camera.main;
            if ( instance == null ) {
				//If I am the first instance, make me the Singleton
                DontDestroyOnLoad( gameObject );
				instance = this;
                // With a start level set, runs the level-load path once by hand, because Unity
                // does not raise OnLevelWasLoaded for the scene that is already open. That path
                // returns early if the scene has no "_controller".
                if (startLevelName != null && startLevelName.Length > 0)
                {
                    _nextLevelName = startLevelName;
                    OnLevelWasLoaded(0);   
                }

                // Queues a rebound so the first FixedUpdate fits the camera to the level bounds.
                reboundNeeded = true;

			} else {

				// If a Singleton already exists and you find
				// another reference in scene, destroy it!
				if ( this != instance ) {
					// Destroys the whole duplicate GameObject, not only this component.
					Destroy( gameObject );
				}
			}
		}
		#endregion
		
		#region First Launch
		void Start()
		{
			// Clears any pending transition and locks camera steps. The texture path is reset to
			// the normal cursor.
			islevelChanging = false;

            firstMove = true; // Bloque le mouvement de level s'il a lieu au premier déplacement
            texturePath = BASE_TEXTURE + "cursor_normal";
            // Started by name, so it could also be stopped by that name.
            StartCoroutine("DelayFirstMove");
        }
    	
    	
		IEnumerator DelayFirstMove()
   		{
      		// WaitForSeconds runs on scaled time, so a Time.timeScale of 0 would keep camera steps
      		// locked.
      		yield return new WaitForSeconds(0.3f);
      		firstMove = false;
    	}
		#endregion
		
		#region Update 
		/// <summary>
        /// Appellé lorsque la scene a fini de se charger
        /// </summary>
        /// <param name="levelId"></param>
        void OnLevelWasLoaded(int levelId)
        {
			// Clears the static active portal before anything else, including the early returns
			// below.
			PortalComponent.currentlyActive = null;
			
			/**
			 *  Controleur des paramètres en fonction du level
			 */
            GameObject controllerInfo = GameObject.Find("_controller");
            // A scene without "_controller" skips all setup, including the panel lookups.
            if (controllerInfo == null)
            {
				// Si pas de controleur, on quitte la méthode (cas du startLevel).
                return;
            }
            info = controllerInfo.GetComponent<LevelInfo>();

            // Fresh lists at each load, so nothing carries over from the previous scene.
            portalToEnable = new List<BoxCollider2D>();
			objectsToEnable = new List<Collider2D>();

            codexGameObject = GameObject.Find("Panel - codex");
			journalGameObject = GameObject.Find("Panel - journal");
            menuGameObject = GameObject.Find("PanelMenu");
			
            // With no target name, the method stops after the panel lookups and leaves the cursor,
            // player, camera and objects unchanged.
            if (_nextLevelName == null || _nextLevelName.Length == 0) return;
            
			// on replace le curseur en mode normal
			texturePath = BASE_TEXTURE + "cursor_normal";
            
			//Tu n'as pas de ghost ? Ici tu en as un
            if (_player == null)
            {
                // The prefab must exist in Resources, or the cast of a null load fails when
                // Instantiate runs.
                _player = (GameObject)Instantiate(Resources.Load("Prefabs/graphic/ghostie"));
				_player.name = "ghostie";
				// Temporary spot; MoveCameraFromPortal repositions the ghost a few lines below.
				_player.transform.position = Camera.main.gameObject.transform.position;
            }

            GameObject bottomLeft = GameObject.Find("bottomLeft");
            GameObject topRight = GameObject.Find("topRight");
            // If either marker is missing, the previous level's bounds stay in effect.
            if (bottomLeft != null && topRight != null)
            {
                camMinX = bottomLeft.transform.position.x;
                camMaxX = topRight.transform.position.x;
				
                camMinY = bottomLeft.transform.position.y;
                camMaxY = topRight.transform.position.y;
            }

			// Runs after the bounds are read, because it clamps the camera to them, and before
			// _currentLevelName changes. The entry point it looks for is therefore named after the
			// level being left: leaving "A" through "Left" looks for "A-Left" in the new scene.
			MoveCameraFromPortal();

            _currentLevelName = _nextLevelName;
            // Records the room only the first time it is entered.
            if (!gameDataManager.rooms.Contains(_currentLevelName))
            {
                gameDataManager.UpdateRooms(_currentLevelName);
            }
			
            // LoadObjects reads _nextLevelName, which now equals the level just loaded.
            LoadObjects();
            
			// affichage des particules de fog
            GameObject fog = GameObject.FindGameObjectWithTag("Fog");
            // With noFog, the existing fog is disabled. Without noFog, a missing fog is
            // instantiated and an existing one re-enabled. With noFog and no fog object, nothing
            // happens.
            if(fog != null && info.noFog)
            {
                fog.GetComponent<ParticleRenderer>().enabled = false;
            
			}else if(fog == null && !info.noFog)
			{
				 fog = Instantiate(Resources.Load("Prefabs/graphic/nature/fog")) as GameObject;
			}else if(!info.noFog){
				fog.GetComponent<ParticleRenderer>().enabled= true;
			}
			
			//ajout d'enigma aux levels
            parallaxingObjects = GameObject.FindGameObjectsWithTag("Parallax");
            // Runs after the player exists, because solved ability enigmas write to the ghost's
            // GhostieComponent.
            InitEnigmas();

            // Resets the cursor to the untinted normal texture.
            PointerMouseExit();
			
			// An axis stops scrolling when the level span fits the view: the view height is
			// 2×orthographicSize and its width is aspect times that. With size 5 and aspect 16/9
			// the view is 17.8 by 10, so a level 15 wide and 20 tall turns off horizontal
			// scrolling only.
			float camWidth = (float)(camMaxX - camMinX);
			float camHeight = (float)(camMaxY - camMinY);
			
			float vScreenSize = Camera.main.orthographicSize * 2.0f;
			
			disableHorizontalScroll = camWidth <= Camera.main.aspect * vScreenSize;
			disableVerticalScroll = camHeight <= vScreenSize;

            // Uses the screen size at load time; a later resize is only picked up at the next
            // load.
            minLeft = Screen.width * 0.1;
            maxRight = Screen.width - minLeft;
            minDown = Screen.height * 0.1;
            maxTop = Screen.height - minDown;
		}
		#endregion
		
		#region Update 
		void Update()
        {
            // Accumulates time since Start or since the last portal arrival.
            timer += Time.deltaTime;

            if (!disableHUD)
            {
                // Shortcuts are read before the arrival hold below, so keys work during the first
                // 0.5 s.
                MenuListener();
            }

			// After 0.5 s, cursor changes are allowed again and the ghost component is re-enabled.
			// Before that, the camera is put back on startPoint each frame and a rebound is
			// queued, which overrides any scrolling during arrival.
			if (timer > 0.5){
				disableRefreshCursor = false;

				if(_player != null && Ghost != null && !Ghost.enabled){
					Ghost.enabled = true;
				}
			}else if(startPoint != null)
			{
				Camera.main.transform.position = startPoint.transform.position;
                reboundNeeded = true;
            }

            if (islevelChanging)
            {
                // Expects a "Fader"-tagged object with a FaderComponent while a transition is
                // pending.
                GameObject fader = GameObject.FindGameObjectWithTag("Fader");
                if (fader.GetComponent<FaderComponent>().EndScene())
                {
                    islevelChanging = false;
                    // Resets shared static state before loading; this is the same sequence as
                    // GoToLevel's no-fade path.
                    Utils.resetCaller();
                    Utils.resetScroll();
                    CutSceneComponent.Reset();
                    Application.LoadLevel(_nextLevelName);
                }
            }
        }
        #endregion


        #region Before rendering
        void FixedUpdate()
        {
            // Au cas ou, normalement on bloque déjà ce cas ailleurs.
            if (GameObject.Find("bottomLeft") == null) return;

            // For an orthographic camera, the ray origins are the world-space bottom-left and
            // top-right corners of the view.
            Ray bottomLeftCam = Camera.main.ViewportPointToRay(new Vector3(0, 0, 0));
            Ray topRightCam = Camera.main.ViewportPointToRay(new Vector3(1, 1, 0));

            if (!disableScrolling)
            {
                Scroll(bottomLeftCam, topRightCam);
            }

            // The rebound uses the corners captured before Scroll moved the camera in this step.
            if (reboundNeeded)
            {
                ReboundCamera(bottomLeftCam.origin, topRightCam.origin, camMinX, camMinY, camMaxX, camMaxY);
                reboundNeeded = false;
            }
        }
        #endregion

        /// <summary>
        /// Sauvegarde quand on sort de l'application
        /// </summary>
        void OnApplicationQuit()
        {
            // Before any save is loaded (start level) there is nothing to save.
            if (gameDataManager == null || _currentLevelName == null)
            {
                return;
            }
			//on récupère tous les objets Goetia
            GoetiaComponent[] objects = FindObjectsOfType(typeof(GoetiaComponent)) as GoetiaComponent[];
            // Builds the same snapshot as SaveObjects.
            List<BaseObjectData> list = new List<BaseObjectData>();
            //Si un objet est "sauvegardable" on l'ajoute à la liste de sauvegarde
            foreach (GoetiaComponent comp in objects)
            {
                // Only objects with saveObject set are written.
                if (comp.saveObject)
                {
                    list.Add(GoetiaComponentToData(comp));
                }
            }
            // Objects go to gameDataManager in every case, but SaveGame is skipped when the
            // current level is "Credit".
            gameDataManager.UpdateObjects(list);
            if (!_currentLevelName.Equals("Credit"))
            {
                gameDataManager.SaveGame(_currentLevelName);
            }
        }

        /// <summary>
        /// Charge le fichier de sauvegarde
        /// </summary>
        /// <param name="fileName">Nom du fichier de sauvegarde</param>
        public string LoadGame(string fileName, bool createNew)
        {
            // Replaces any previous manager. The listener below is attached to the new one only.
            this.gameDataManager = new GameDataManager(fileName, createNew);

            string levelName = this.gameDataManager.LoadGame();

            // Runs for each enigma reported. It first checks the milestone ratio, then checks only
            // the unlock entries that list this enigma. The enigma just reported counts as solved
            // even if Enigmas does not contain it yet. Reporting "02_15_TOMBEAU_E01" unlocks
            // Eldwitch at once, while Freed also needs its other five ids already in Enigmas.
            gameDataManager.OnEnigmaUpdated.AddListener(delegate(string enigma)
            {
                // Check for Map Curiosity achievement
                float curiosityRatio = MilestoneEnigmas.RatioDone(gameDataManager);
                // Once the ratio reaches 1, this unlock is requested again on every later enigma
                // update.
                if (curiosityRatio >= 1.0f)
                {
                    PublishWrapperFactory.Instance.UnlockAchievement(Achievement.Curiosity);
                }

                // Check for regular achievements
                foreach (AchievementUnlock au in unlocks)
                {
                    bool checkUnlock = false;
                    foreach (string requiredEnigma in au.enigmasRequired)
                    {
                        if (requiredEnigma == enigma)
                        {
                            checkUnlock = true;
                            break;
                        }
                    }

                    if (checkUnlock)
                    {
                        bool unlock = true;
                        foreach(string requiredEnigma in au.enigmasRequired)
                        {
                            if(enigma != requiredEnigma && !gameDataManager.Enigmas.Contains(requiredEnigma))
                            {
                                unlock = false;
                                break;
                            }
                        }
                        if (unlock)
                        {
                            PublishWrapperFactory.Instance.UnlockAchievement(au.achievement);
                        }
                    }
                }
            });

            return levelName;
        }

        #region Portails

        public void OnPortalClick(string portalName, string newLevelName)
        {
            // Records the exit portal so the next load can find the matching entry point, then
            // starts a faded transition.
            _fromPortal = portalName;
            GoToLevel(newLevelName);
        }
        #endregion

		/// <summary>
        /// Fonction qui balance le niveau voulu
        /// </summary>
        public void GoToLevel(string level)
        {
			// Defaults to a faded transition.
			GoToLevel(level, false);
		}
		
		public void GoToLevel(string level, bool noFade)
        {
			BlackBands blackBands = FindObjectOfType<BlackBands>();
			if(blackBands != null)
				blackBands.changeParent();
			
			// Cleared first, so only an object possessed right now is carried into the next level.
			_objectIdToTransfert = null;
			
			if(null != _player)
			{
				// On recupère le components des object possederà la possession afin de pouvoir les transferer
				// durant le changement de level.
                PossessorComponent pC = _player.GetComponent<PossessorComponent>();
				if(null != pC)
				{
					if(pC.Possessed != null)
					{
						// Tags the possessed object with the destination level so its saved record
						// carries that level, and keeps its id so LoadObjects can possess it
						// again. The possessed object must have a GoetiaComponent.
						GoetiaComponent goetiaComponent = pC.Possessed.gameObject.GetComponent<GoetiaComponent>();
						goetiaComponent.currentLevel = level;
						_objectIdToTransfert = goetiaComponent.objectId;
					}
				}
				
			}
			
            // Objects are snapshotted before the file save. SaveGame gets the destination level
            // here, while OnApplicationQuit and the menu exits pass the current one.
            SaveObjects();
            gameDataManager.SaveGame(level);
            _nextLevelName = level;
			// Instance is this surviving object, so this re-enables the HUD shortcuts.
			Instance.disableHUD = false;
			// With a fade, Update loads the level once the fader ends. Without one, the level
			// loads immediately after the same static resets.
			if(!noFade){
        		islevelChanging = true;
			}else{
				islevelChanging = false;
				Utils.resetCaller();
                Utils.resetScroll();
                CutSceneComponent.Reset();
                Application.LoadLevel(_nextLevelName);
			}
        }

        /// <summary>
        /// Converti un component goetia en une donnée sérializable
        /// </summary>
        /// <param name="obj">component a convertir</param>
        public BaseObjectData GoetiaComponentToData(GoetiaComponent obj)
        {
            BaseObjectData obse = new BaseObjectData();
            obse.objectId = obj.objectId;
            // An empty currentLevel or originLevel falls back to the level loaded now. Booleans
            // become "1" or "0" strings, which LoadObjects compares with Equals("1").
            obse.currentLevel = (obj.currentLevel == null || obj.currentLevel.Length == 0) ? _currentLevelName : obj.currentLevel;
            obse.prefabName = obj.prefabName;
            obse.isPossessible = (obj.isPossessible) ? "1" : "0";
            obse.isKinematic = (obj.isKinematic) ? "1" : "0";
            obse.originLevel = (obj.originLevel == null || obj.originLevel.Length == 0) ? _currentLevelName : obj.originLevel;
            // The first save takes the world position. LoadObjects applies it as a local position
            // under "Stuff" and clears the flag, so later saves use the local position.
            if (obj.savePositionOnFirstSave)
            {
                obse.position = obj.transform.position;
            }
            else
            {
                obse.position = obj.transform.localPosition;
            }
            // Rotation is stored local in every case, matching how LoadObjects restores it.
            obse.rotation = obj.transform.localRotation;
            return obse;
        }

        /// <summary>
        /// Met le curseur en mode texture
        /// </summary>
        /// <param name="name">Nom de la texture</param>
		public void PointerMouseEnter(string name, Color color)
        {
			// Ignored during the 0.5 s after a portal arrival. A "cursor_action" request shows the
			// "cursor_question" texture instead.
			if(!disableRefreshCursor){
				if (name == "cursor_action") name = "cursor_question";
            	ChangeCursor(name, color);
			}
        }

        /// <summary>
        /// Remet le curseur en mode normal
        /// </summary>
        public void PointerMouseExit()
        {
			ChangeCursor("cursor_normal", Color.white);
        }
		
		private void ChangeCursor(string name, Color color)
        {
            // Tinting writes into the loaded texture itself, so the previous one gets its original
            // pixels back first. Without that, tints would compound: 0.5 grey applied twice would
            // leave 0.25.
            if (cursorImage != null)
            {
                cursorImage.SetPixels(oldPixels);
                cursorImage.Apply();
            }
            texturePath = BASE_TEXTURE + name;
            colorPointer = color;
            // A missing texture loads as null and fails at GetPixels. GetPixels also needs the
            // texture to be readable.
            cursorImage = (Texture2D)Resources.Load(texturePath, typeof(Texture2D));
            oldPixels = cursorImage.GetPixels();
            Color[] currentPixels = new Color[oldPixels.Length];
            for (int i = 0; i < currentPixels.Length; i++)
            {
                // Colour multiplication is per channel, alpha included, so white leaves the pixels
                // unchanged.
                currentPixels[i] = oldPixels[i] * colorPointer;
            }
            cursorImage.SetPixels(currentPixels);
            cursorImage.Apply();
            // The hotspot is the centre of the image, drawn in software cursor mode.
            Cursor.SetCursor(cursorImage, new Vector2(cursorImage.width / 2, cursorImage.height / 2), CursorMode.ForceSoftware);
        }
		
		/// <summary>
        /// Quitte le menu d'abandon
        /// </summary>
        public void resume()
		{
			// isMenuOn is cleared at once below. The delayed call clears it again and frees
			// waitCoroutineEnd after 0.1 s.
			StartCoroutine(delayUiOn(false, 2));
			isMenuOn = false;
			// Passes the same hash-code key that EscBehaviour uses when opening the menu, with the
			// opposite values: false and 1 here, true and 0 there.
			Utils.enableDisablePlayerControl(false, base.gameObject.GetHashCode().ToString());
			Utils.enableDisableScrolling(false, base.gameObject.GetHashCode().ToString());
			Utils.enableDisablePortal(1, base.gameObject.GetHashCode().ToString());
            Utils.enableDisableObject(1, this.gameObject.GetHashCode().ToString());
			menu.SetActive(false);
		}
		
		/// <summary>
        /// Fonction qui balance l'étape de montée vers le niveau permettant de sauvegarder
        /// </summary>
        public void goToMenu()
        {
			// Saves the same way SaveObjects does, then writes the file under the current level
			// and fades to the "Reload" level.
			GoetiaComponent[] objects = FindObjectsOfType(typeof(GoetiaComponent)) as GoetiaComponent[];
            List<BaseObjectData> list = new List<BaseObjectData>();
            //Si un objet est "sauvegardable" on l'ajoute à la liste de sauvegarde
            foreach (GoetiaComponent comp in objects)
            {
                if (comp.saveObject)
                {
                    list.Add(GoetiaComponentToData(comp));
                }
            }
            gameDataManager.UpdateObjects(list);
            gameDataManager.SaveGame(_currentLevelName);
			
			_nextLevelName = "Reload";
        	islevelChanging = true;
			
			if (menu != null)
            {
                // Parks the menu far off-screen before hiding it. delayMenuOn puts it back at
                // local origin when it is opened again.
                menu.transform.position = new Vector3(3225f, 156f, 0f);
                menu.SetActive(false);
            }
        }
		
		/// <summary>
        /// Fonction qui balance l'étape de montée vers le niveau permette de crédit
        /// </summary>
        public void goToMenuAfterCredit()
        {
			// Starts the fade to "Reload" without saving anything.
			_nextLevelName = "Reload";
        	islevelChanging = true;
		}
		
		/// <summary>
        /// Fonction qui balance l'étape de "monté" au niveau des crédits
        /// </summary>
        public void goToCredit()
        {
            // Saves objects and the file under the current level, then fades to "Credit", where
            // OnApplicationQuit skips SaveGame.
            GoetiaComponent[] objects = FindObjectsOfType(typeof(GoetiaComponent)) as GoetiaComponent[];
            List<BaseObjectData> list = new List<BaseObjectData>();
            //Si un objet est "sauvegardable" on l'ajoute à la liste de sauvegarde
            foreach (GoetiaComponent comp in objects)
            {
                if (comp.saveObject)
                {
                    list.Add(GoetiaComponentToData(comp));
                }
            }
            gameDataManager.UpdateObjects(list);
            gameDataManager.SaveGame(_currentLevelName);
			
			_nextLevelName = "Credit";
        	islevelChanging = true;
        }
		
		
		/// <summary>
        /// Quitte l'application
        /// </summary>
        public void quit()
        {
            Application.Quit();
        }
		
		/// <summary>
        /// Ouvre le Codex
        /// </summary>
        public void showCodex()
        {
            // Opens only when the codex has entries, and first closes its tutorial box.
            if (instance.gameDataManager.Codex.Count != 0)
            {
				// ferme le tutoBox codex clignotant s'il est actif.
				GameObject.Find("Canvas_UI").GetComponent<DisplayTutoBox>().CloseTuto("cutsceneTutoCodex");
                ShowPanel(ref codexGameObject, "Panel - codex");
            }
        }
		
		/// <summary>
        /// Ouvre le Carnet de Ghost
        /// </summary>
		public void showJournal()
		{
			// Opens only when the journal is not empty. The journal goes through ShowPanel, so it
			// sets isCodexOn just as the codex does.
			if(!JournalController.EMPTY)
			{
				// ferme le tutoBox journal clignotant s'il est actif.
				GameObject.Find("Canvas_UI").GetComponent<DisplayTutoBox>().CloseTuto("cutsceneTutoJournal");
				ShowPanel(ref journalGameObject, "Panel - journal");
			}
		}
		
		
		public bool UiIsOn()
		{
			// The journal counts as the codex here, because ShowPanel sets isCodexOn for both.
			return isMapOn || isCodexOn || isMenuOn;
		}
		/// <summary>
        /// Fonction qui gère la translation de la caméra au déplacement de souris
        /// </summary>
        /// <param name="bottomLeftCam">Point de la caméra en bas à gauche au format Ray</param>
        /// <param name="topRightCam">Point de la caméra en haut à droite au format Ray</param>
		private void Scroll(Ray bottomLeftCam, Ray topRightCam)
		{
            Vector3 mousePosition = Input.mousePosition;

            if (null == Camera.main)
            {
                Debug.LogWarning("No main camera");
                return;
            }

			// Test si il y a déjà une textbox qui s'ouvre
            GameObject actionBar = GameObject.FindGameObjectWithTag("ActionBar");
			GameObject messageBox_hack = GameObject.FindGameObjectWithTag("MessageBox");
			// Any open action bar or message box stops scrolling. ShowPanel tags its panel
			// "MessageBox", as does the fallback menu lookup.
			if (actionBar != null || messageBox_hack != null) return;
			
			x = 0.0F;
			y = 0.0F;
            // Ghost screen position; Ghost must be non-null by this point.
            Vector3 ghostPosition = Camera.main.WorldToScreenPoint(Ghost.transform.position);
            
			/**
			 * Scroll à droite
			**/
			if (mousePosition.x > maxRight && ghostPosition.x > (minLeft*2.0))
            {
                // Right edge: needs the mouse beyond maxRight and the ghost's screen x above
                // 2×minLeft (384 px at width 1920). The ramp runs even while firstMove blocks the
                // step itself.
                SetTimerScroll();
                // While the right side has room, moves right, or diagonally when the mouse is also
                // in the top or bottom zone and that side has room. When the right bound is
                // reached, it falls back to a pure vertical step.
                if ((topRightCam.origin.x < camMaxX && !firstMove)) {
                    x = ValDeplacement;
                    y = 0.0F;
                    if (mousePosition.y > maxTop && ghostPosition.y > minDown)
                    {
                        if (topRightCam.origin.y < camMaxY)
                        { // droite diag haut
                            x = ValDeplacementDiag;
                            y = ValDeplacementDiag;
                        }
                    }
                    else if (mousePosition.y < minDown && ghostPosition.y < maxTop) {
                        if (bottomLeftCam.origin.y > camMinY)
                        {// droite diag bas
                            x = ValDeplacementDiag;
                            y = -ValDeplacementDiag;
                        }
                    }
                }
                else if (mousePosition.y > maxTop && ghostPosition.y > minDown) {
                    if (topRightCam.origin.y < camMaxY && !firstMove)
                    { // haut
                        y = ValDeplacement;
                    }
                }
                else if (mousePosition.y < minDown && ghostPosition.y < maxTop)
                {
                    if (bottomLeftCam.origin.y > camMinY && !firstMove)
                    { // bas
                        y = -ValDeplacement;
                    }
                }
			
			}
			
			/**
			 * Scroll à gauche
			**/
			else if (mousePosition.x < minLeft && ghostPosition.x < (maxRight-minLeft))
            {
                SetTimerScroll();
                // The left branch starts from the up-left diagonal and then corrects y: top zone
                // at the top bound gives 0, bottom zone with room gives -0.195, anything else
                // gives 0. A pure leftward step therefore uses -0.195, not -0.2.
                if ((bottomLeftCam.origin.x > camMinX && !firstMove))
                {
                    x = -ValDeplacementDiag;
                    y = ValDeplacementDiag;
                    if (mousePosition.y > maxTop && ghostPosition.y > minDown)
                    {
                        if (topRightCam.origin.y >= camMaxY || firstMove)
                        {
                            y = 0.0F;
                        }
                    }
                    else if (mousePosition.y < minDown && ghostPosition.y < maxTop)
                    {
                        if (bottomLeftCam.origin.y > camMinY && !firstMove)
                        {// gauche diag bas
                            y = -ValDeplacementDiag;
                        }
                        else
                        {
                            y = 0.0F;
                        }
                    }
                    else
                    {
                        y = 0.0F;
                    }
                }else if (mousePosition.y > maxTop && ghostPosition.y > minDown)
                {
                    if (topRightCam.origin.y < camMaxY && !firstMove)
                    { // haut
                        y = ValDeplacement;
                    }

                }
                else if (mousePosition.y < minDown && ghostPosition.y < maxTop)
                {
                    if (bottomLeftCam.origin.y > camMinY && !firstMove)
                    { // bas
                        y = -ValDeplacement;
                    }
                }

            }


			/**
			 * Scroll haut
			**/
			else if (mousePosition.y > maxTop && ghostPosition.y > (minDown*2.0))
			{
                // Top edge: needs the ghost's screen y above 2×minDown.
                SetTimerScroll();
                if ((topRightCam.origin.y < camMaxY && !firstMove))
                {
                    x = 0.0F;
                    y = ValDeplacement;
                }
			}
			
			/**
			 * Scroll bas
			**/
			else if (mousePosition.y < minDown && ghostPosition.y < (maxTop-minDown))

			{
                // Bottom edge ramps with divisor 3 instead of 4: about 0.0056 per frame at 60 fps,
                // reaching 0.6 in about 108 frames.
                SetTimerScroll(3);
                if ((bottomLeftCam.origin.y > camMinY && !firstMove))
                {
                    y = -ValDeplacement;
                    x = 0.0F;
                }
			}
			else if (timerScroll > 0.0){
				// Outside every edge zone, x and y stay at the zeros set above, so the camera
				// stops at once. The multiplier only runs down by one per second, and the next
				// hover starts from what is left.
				timerScroll -= Time.deltaTime;
			}else{
				timerScroll = 0.0f;
				x = 0;
				y = 0;
			}
						
			/**
			 * On vérifie si il n'y a pas un overplay avec les cam max et min
			 * */
			if(bottomLeftCam.origin.y+y < camMinY){
				// Shortens the step so the view edge lands on the bound. With the bottom at 0.1
				// above camMinY 0 and y = -0.2, y becomes -0.2 - (-0.1) = -0.1. The translate then
				// scales it by timerScroll, which is at most 0.6.
				y -= (float)((bottomLeftCam.origin.y+y) - camMinY);
			}else if(topRightCam.origin.y+y > camMaxY){
				y -= (float)((topRightCam.origin.y+y) - camMaxY);
			}
			if(bottomLeftCam.origin.x+x < camMinX){
				x -= (float)((bottomLeftCam.origin.x+x) - camMinX);
			}else if(topRightCam.origin.x+x > camMaxX){
				x -= (float)((topRightCam.origin.x+x) - camMaxX);
			}
			
			// Zeroes an axis when its scrolling is off or the view already touches that bound in
			// the direction of travel.
			if (disableVerticalScroll || (bottomLeftCam.origin.y <= camMinY && y<0) || (topRightCam.origin.y >= camMaxY && y>0))
			{
				y = 0F;
			}
			if(disableHorizontalScroll || (bottomLeftCam.origin.x <= camMinX && x<0) || (topRightCam.origin.x >= camMaxX && x>0))
			{
				x = 0F;
			}
			// The real step is the unit step times timerScroll. At the 0.6 cap, a 0.2 step moves
			// 0.12 units per FixedUpdate.
			Camera.main.transform.Translate(new Vector3(x*timerScroll, y*timerScroll, 0));
			
			
			// Parallax layers get the same delta, but only 0.5 s after arrival, while Update is
			// still pinning the camera.
			if(timer > 0.5f)
			{
				for (int i = 0; i < parallaxingObjects.Length; i++)
				{
					parallaxingObjects[i].GetComponent<ParallaxComponent>().move(x*timerScroll, y*timerScroll);
				}
			}
        }
		
		/// <summary>
        /// Sauvegarde les objets à plaçer dans la base
        /// </summary>
		private void SaveObjects()
		{
			// Gathers only objects marked saveObject and hands them to gameDataManager without
			// writing the file.
			GoetiaComponent[] objects = FindObjectsOfType(typeof(GoetiaComponent)) as GoetiaComponent[];
            List<BaseObjectData> list = new List<BaseObjectData>();
			foreach(GoetiaComponent comp in objects)
            {
                if (comp.saveObject)
                {
                    list.Add(GoetiaComponentToData(comp));
                }
            }
            gameDataManager.UpdateObjects(list);
		}
		
		/// <summary>
        /// Charge les objets stockés dans la base grâce au pre requis
        /// </summary>
		private void LoadObjects()
		{
			// list holds the records placed in this level, and listDestroy the records that come
			// from it. When listDestroy is not empty, matching scene objects are replaced by the
			// saved data.
			List<BaseObjectData> list = gameDataManager.GetObjectInLevel(_nextLevelName);
			List<BaseObjectData> listDestroy = gameDataManager.GetObjectFromLevel(_nextLevelName);

            GoetiaComponent[] existingComponents = FindObjectsOfType(typeof(GoetiaComponent)) as GoetiaComponent[];

            if (listDestroy.Count > 0)
            {
                // on suppr les objets préinstanciés en dur dans les scenes pour les replacer avec les données sauvegardées
                int length = existingComponents.Length;
                // Destroys each saveObject scene object whose name equals a prefabName in
                // listDestroy, nulling its slot. length counts the survivors for the compacted
                // array below. The null check stops a slot from being matched twice.
                for (int i = 0; i < existingComponents.Length; i++)
                {
                    if (existingComponents[i].saveObject)
                    {
                        foreach (BaseObjectData data in listDestroy)
                        {
                            if (existingComponents[i] != null && data.prefabName == existingComponents[i].name)
                            {
                                // Destroy is deferred until the end of the frame. Nulling the slot
                                // is what keeps this object out of the reuse loop below.
                                Destroy(existingComponents[i].gameObject);
                                existingComponents[i] = null;

                                length--;
                            }
                        }
                    }
                }
                // Copies the surviving objects into an array with no null slots.
                GoetiaComponent[] tempExistingObj = new GoetiaComponent[length];
                int idx = 0;
                for (int i = 0; i < existingComponents.Length; i++)
                {
                    if (existingComponents[i] != null)
                    {
                        tempExistingObj[idx] = existingComponents[i];
                        idx++;
                    }
                }
                existingComponents = tempExistingObj;
            }


			// Each record reuses a remaining scene object with the same name (the last match wins)
			// or instantiates "Prefabs/graphic/stuff/<prefabName>". It is then parented under
			// "Stuff" and given its saved local pose.
			foreach (BaseObjectData obse in list)
			{
                GameObject obj = null;
                foreach (GoetiaComponent comp in existingComponents)
                {
                    if (obse.prefabName == comp.name)
                    {
                        obj = comp.gameObject;
                    }
                }
                if (obj == null)
                {
				    obj = Instantiate(Resources.Load("Prefabs/graphic/stuff/" + obse.prefabName)) as GameObject;
                }
				obj.name = obse.prefabName;
				// Needs an object named "Stuff" in the scene; the saved position is local to it.
				obj.transform.parent = GameObject.Find("Stuff").transform;
                obj.transform.localRotation = obse.rotation;
				obj.transform.localPosition = obse.position;
				
				GoetiaComponent goetiaComponent = obj.GetComponent<GoetiaComponent>();
                PosessibleComponent posComponent = obj.GetComponent<PosessibleComponent>();
				
				goetiaComponent.isPossessible = (obse.isPossessible.Equals("1")) ? true : false;
				goetiaComponent.isKinematic = (obse.isKinematic.Equals("1")) ? true : false;
				// Cleared so later saves use localPosition, matching how position is restored
				// here.
				goetiaComponent.savePositionOnFirstSave = false;
				
				// Possesses the carried object again: shrinks the ghost, attaches the possessor,
				// places the object at the player's x and y with z -4, and possesses it at once.
				if(_objectIdToTransfert != null && posComponent != null && goetiaComponent != null &&
				   _objectIdToTransfert.Equals(goetiaComponent.objectId) && null != _player)
				{
					// On refait possder l'object mit en paramètre avec un déplacement durant
					// la Frame d'initialisation du nouveau level.
					PossessorComponent pC = _player.GetComponent<PossessorComponent>();
					if(null != pC)
					{
                        _player.GetComponent<GhostieComponent>().resizeGhost(0);
						
						posComponent.Possessor = pC; 
						posComponent.echelle = 0;
                        obj.transform.position = new Vector3(pC.transform.position.x, pC.transform.position.y, -4f);
                        obj.transform.rotation = pC.transform.rotation;
						posComponent.directPossess();
						// ForceKinematic sets isKinematic one frame after directPossess rather
						// than in the same frame.
						StartCoroutine(ForceKinematic(posComponent));
					}
				}
			}
		}
        private IEnumerator ForceKinematic(PosessibleComponent pc)
        {
            // Waits one frame before changing the rigidbody.
            yield return null;
            pc.GetComponent<Rigidbody2D>().isKinematic = true;
        }

		/// <summary>
        /// Active les enigme dejà résolue depuis la sauvegarde
        /// </summary>
		void InitEnigmas()
		{
			// Ids that contain the current level name as a substring have their EnigmaComponent
			// triggered. For example, current "01_04_bureau" matches "01_04_bureau_E05". The three
			// ability ids are checked in every level.
			List<string> enigmes = gameDataManager.Enigmas;
			
			if(enigmes == null) return;
			
			foreach(string enigme in enigmes)
			{
				if (enigme.Contains(_currentLevelName))
                {
                    // Finds the object by the full enigma id. When found, it must carry an
                    // EnigmaComponent.
                    GameObject obj = GameObject.Find(enigme);
                    if (obj != null)
                    {
                        EnigmaComponent e = obj.GetComponent<EnigmaComponent>();
                        e.trigger = true;
                    }
				}
				
				// If enigme vison s'acquière dans le 1.09
				if(enigme.Contains("01_09_remise_E01-S-"))
				{
					// Abilities are only ever set here, never cleared. OnLevelWasLoaded creates
					// _player before calling this.
					_player.GetComponent<GhostieComponent>().vision = true;
				}

                // If enigme plante habitée s'acquière dans le 2.17
                if(enigme.Contains("02_17_CAVERNE-VEGETALE_E01-S-"))
				{
					_player.GetComponent<GhostieComponent>().strongSoul = true;
				}
                
                // if enigme passer dans la trappe s'acquière dans le 3.17
                if(enigme.Contains("03_17_CAVE_MAISON_E02-S-"))
				{
					_player.GetComponent<GhostieComponent>().passer = true;
				}
			}
		}
        
        /// <summary>
        /// Fonction qui repositionne la camera d'un niveau quand le niveau est plus petit que la camera, utile pour les grandes resolutions
        /// </summary>
        private void ReboundCamera(Vector3 bl, Vector3 tr, double minX, double minY, double maxX, double maxY)
        {
            // On each scrolling axis whose level-to-view span ratio differs from 1 by more than
            // 10%, shifts the camera back inside the bounds, checking the high side first. Bounds
            // x 0..30 with the view at 22..32 give a ratio of 3 and tr.x 32 > 30, so x = -2.
            float minXF = (float)minX, minYF = (float)minY,
                        maxXF = (float)maxX, maxYF = (float)maxY;
            float x = 0, y = 0;

            float ratioX = (maxXF - minXF) / (tr.x - bl.x);
            float ratioY = (maxYF - minYF) / (tr.y - bl.y);
            if (!disableHorizontalScroll && Mathf.Abs(ratioX - 1) > 0.1f)
            {
                if (tr.x > maxXF)
                {
                    x = maxXF - tr.x;
                }
                else if(bl.x < minXF)
                {
                    x = minXF - bl.x;
                }
            }
            if (!disableVerticalScroll && Mathf.Abs(ratioY - 1) > 0.1f)
            {
                if (tr.y > maxYF)
                {
                    y = maxYF - tr.y;
                }
                else if (bl.y < minYF)
                {
                    y = minYF - bl.y;
                }
            }

            if (x != 0 || y != 0)
            {
                // Translates only when a correction was found.
                Camera.main.transform.Translate(new Vector3(x, y, 0));
            }
        }
		
		/// <summary>
        /// Fonction qui gère le ralentissement du scroll
        /// </summary>
		private void SetTimerScroll()
		{
			// Uses the default divisor rapportScroll of 4.
			SetTimerScroll(rapportScroll);
		}
        
        /// <summary>
        /// Fonction qui gère la levée avec un ratio, du ralentissement du scroll
        /// </summary>
        private void SetTimerScroll(int r)
        {
            // The last increment can overshoot a little: 0.598 + 0.004 = 0.602 is held for one
            // frame, then set to exactly 0.6.
            if(timerScroll < 0.6f){
				timerScroll += Time.deltaTime/r;
			}else{
				timerScroll = 0.6f;
			}
        }
		
		/// <summary>
        /// Gère le comportement du menu d'abandon
        /// </summary>
        private void EscBehaviour()
        {
			// Handles Escape in order: an open map closes, an open pause menu resumes, an open
			// codex or journal leaves zoom or hides. Otherwise, when no "MiniGame" or "ImageText"
			// object exists, it opens the pause menu.
			GameObject mg = GameObject.FindGameObjectWithTag("MiniGame");
			GameObject textBox = GameObject.FindGameObjectWithTag("ImageText");
			if(isMapOn)
			{
				// The guard stops a second close from starting before the previous delayUiOn has
				// finished.
				if(!waitCoroutineEnd){
					waitCoroutineEnd = true;
					StartCoroutine(delayUiOn(false, 0));
					
					Utils.enableDisablePlayerControl(false, base.gameObject.GetHashCode().ToString());
					Utils.enableDisableScrolling(false, base.gameObject.GetHashCode().ToString());
					Utils.enableDisablePortal(1, base.gameObject.GetHashCode().ToString());
					Utils.enableDisableObject(1, base.gameObject.GetHashCode().ToString());
					GameObject.Find("Maps").GetComponent<MapInstantiator>().hideMap();
				}
				// The cursor is reset even when the guard blocked the close.
				PointerMouseExit();
			}
			else if(isMenuOn && !isCodexOn)
			{
				if(!waitCoroutineEnd){
					Utils.enableDisablePlayerControl(false, base.gameObject.GetHashCode().ToString());
					Utils.enableDisableScrolling(false, base.gameObject.GetHashCode().ToString());
					Utils.enableDisablePortal(1, base.gameObject.GetHashCode().ToString());
					Utils.enableDisableObject(1, base.gameObject.GetHashCode().ToString());
					waitCoroutineEnd = true;
					StartCoroutine(delayUiOn(false, 2));
					
					// resume repeats these releases and starts a second delayUiOn. Both only clear
					// isMenuOn and waitCoroutineEnd.
					resume();
				}
			}
			else if(!isMenuOn && isCodexOn)
			{
                if (isZoomOn)
                {
                    codex.transform.FindChild("zoom").GetComponent<CodexZoomComponent>().Quit();
                }
                else
                {
				    HideCodex();
                }
			}
			else if(mg == null && textBox == null)
			{
                // Desoriente textBox
                if (MenuComponent.Active)
                {
                    // Closes any open action menu before pausing.
                    MenuComponent.Instance.CloseAction();
                }
				// Locks with true and 0, the opposite of the values resume passes, using the same
				// key.
				Utils.enableDisablePlayerControl(true, base.gameObject.GetHashCode().ToString());
				Utils.enableDisableScrolling(true, base.gameObject.GetHashCode().ToString());
				isMenuOn = true;
				Utils.enableDisablePortal(0, base.gameObject.GetHashCode().ToString());
				Utils.enableDisableObject(0, base.gameObject.GetHashCode().ToString());

				// Falls back to "menuGameObject" and tags it "MessageBox", which also stops Scroll
				// while it exists.
				if (menuGameObject != null)
                {
                    menuGameObject.SetActive(true);
                }
                else
                {
                    menuGameObject = GameObject.Find("menuGameObject");
					// tag pour rendre impossible pour le player d'avancer
                    menuGameObject.tag = "MessageBox";
				}

				menu = menuGameObject;

				// RemoveListener before AddListener keeps each handler attached once across
				// repeated openings. Codex and Journal buttons are wired and made interactable
				// only when they have content; nothing here turns them off.
				Button[] buttonList = menu.GetComponentsInChildren<Button>();

				foreach (Button button in buttonList)
				{
					if (button.name.Contains("Resume"))
					{
						button.onClick.RemoveListener(resume);
						button.onClick.AddListener(resume);
					}
					else if (button.name.Contains("BackToMenu"))
					{
						button.onClick.RemoveListener(goToMenu);
						button.onClick.AddListener(goToMenu);
					}
					else if (button.name.Contains("Quit"))
					{
						button.onClick.RemoveListener(quit);
						button.onClick.AddListener(quit);
					}
					else if (button.name.Contains("Codex"))
					{
						if (gameDataManager.Codex.Count != 0)
						{
							button.interactable = true;
							button.onClick.RemoveListener(showCodex);
							button.onClick.AddListener(showCodex);
						}
					}
					else if (button.name.Contains("Journal"))
                    {
                        if (!JournalController.EMPTY)
                        {
                            button.interactable = true;
                            button.onClick.RemoveListener(showJournal);
                            button.onClick.AddListener(showJournal);
                        }
                    }
				}
				
				// After 0.1 s the menu is moved back to local origin, undoing the off-screen
				// parking.
				StartCoroutine(delayMenuOn(menu));

			}
        }
		private IEnumerator delayMenuOn(GameObject menu)
		{
			yield return new WaitForSeconds(0.1f);
      		menu.transform.localPosition = Vector3.zero;
		}
		private IEnumerator delayUiOn(bool uiOn, int selector)
		{
			yield return new WaitForSeconds(0.1f);
			// Selector 0 is the map, 1 the codex, 2 the pause menu; any other value changes no
			// flag.
			switch(selector)
			{
				case 0:
					isMapOn = uiOn;
				break;
				case 1:
					isCodexOn = uiOn;
				break;
				case 2:
					isMenuOn = uiOn;
				break;
				default:break;
			}
			// Runs for every selector, freeing the guard that close paths set before starting this
			// coroutine.
			waitCoroutineEnd = false;
      		
		}
		
		/// <summary>
        /// Méthode qui gère les interractions entre le joueur et l'interface
        /// </summary>
        private void MenuListener()
        {
			// Handles at most one shortcut per frame. Escape comes first. Tab works only when
			// neither pause nor codex is open and "00_03_facade_E01-T-" is among the solved
			// enigmas. J and C work only when neither the map nor the pause menu is open.
			if(Input.GetKeyUp(KeyCode.Escape))
            {
                EscBehaviour();
            }
			// Test si l'enigme map est résolu
			else if(!isMenuOn && !isCodexOn && Input.GetKeyUp(KeyCode.Tab) && gameDataManager.Enigmas.Contains("00_03_facade_E01-T-"))
			{
				if(isMapOn)
				{
					if(!waitCoroutineEnd){
						waitCoroutineEnd = true;
						StartCoroutine(delayUiOn(false, 0));
						
						Utils.enableDisablePlayerControl(false, base.gameObject.GetHashCode().ToString());
						Utils.enableDisableScrolling(false, base.gameObject.GetHashCode().ToString());
						Utils.enableDisablePortal(1, base.gameObject.GetHashCode().ToString());
						Utils.enableDisableObject(1, base.gameObject.GetHashCode().ToString());
						GameObject.Find("Maps").GetComponent<MapInstantiator>().hideMap();
					}
					PointerMouseExit();
				}else{
					// Opening the map sets the flag at once; only closing goes through the delayed
					// path.
					isMapOn = true;
					Utils.enableDisablePlayerControl(true, base.gameObject.GetHashCode().ToString());
					Utils.enableDisableScrolling(true ,base.gameObject.GetHashCode().ToString());
					Utils.enableDisablePortal(0, base.gameObject.GetHashCode().ToString());
					Utils.enableDisableObject(0, base.gameObject.GetHashCode().ToString());

					// ferme le tutoBox map clignotant s'il est actif.
					GameObject.Find("Canvas_UI").GetComponent<DisplayTutoBox>().CloseTuto("cutsceneTutoMap");
					GameObject.Find("Maps").GetComponent<MapInstantiator>().showMap();
				}
			}
            // Si le joueur n'est pas entrain de voir la map ou le menu on gère l'affichage du journal et du codex
			else if(!isMapOn && !isMenuOn)
			{
				// test le bouton j pour l'affichage du journal
				if(Input.GetKeyUp(KeyCode.J))
				{
					// J while a panel is open hides it, even when that panel is the codex rather
					// than the journal.
					if(isCodexOn)
					{
						HideCodex();
					}
					else
					{
						showJournal();
					}
				}
				// affichage du codex
				else if(Input.GetKeyUp(KeyCode.C))
				{
					if(isCodexOn)
					{
                        if (isZoomOn)
                        {
                            codex.transform.FindChild("zoom").GetComponent<CodexZoomComponent>().Quit();
                        }
                        else
                        {
                            HideCodex();
                        }
					}
					else
					{
						showCodex();
					}
				}
			}
		
        }
		
		private void HideCodex()
		{
            // Does nothing while a delayed close is pending. Otherwise it parks the panel at
            // (3000, 3000, -15), drops its "MessageBox" tag so Scroll can run again, and sends it
            // "Close". isCodexOn clears after 0.1 s.
            if(!waitCoroutineEnd){
							waitCoroutineEnd = true;
							
							Utils.enableDisablePlayerControl(false, base.gameObject.GetHashCode().ToString());
							Utils.enableDisableScrolling(false, base.gameObject.GetHashCode().ToString());
							StartCoroutine(delayUiOn(false, 1));
							Utils.enableDisablePortal(1, base.gameObject.GetHashCode().ToString());
							Utils.enableDisableObject(1, this.gameObject.GetHashCode().ToString());
							if (codex != null)
							{
								codex.transform.position = new Vector3(3000f, 3000f, -15f);
								codex.tag = "Untagged";
								codex.SendMessage("Close");
							}
						
        	}
		}
		
		private void ShowPanel(ref GameObject go, string name)
		{
			// Opens the given panel. Afterwards codex refers to it, so HideCodex and the zoom
			// shortcut act on whichever panel was opened last.
			if(go != null)
			{
				go.SetActive(true);
				go.SendMessage("Open");
			}
			
			// Both lists are created only if both are null.
			if(portalToEnable == null && objectsToEnable == null)
			{
				portalToEnable = new List<BoxCollider2D>();
				objectsToEnable = new List<Collider2D>();
			}
			
			if (MenuComponent.Active)
            {
                MenuComponent.Instance.CloseAction();
            }
			
			Utils.enableDisableObject(0, base.gameObject.GetHashCode().ToString());
			Utils.enableDisablePortal(0, base.gameObject.GetHashCode().ToString());
						
			codex = go;
            codex.SetActive(true);

            codex.transform.localPosition = new Vector3(0f, 0f, 0f);
			codex.tag = "MessageBox";
            // Clears isMenuOn after 0.1 s when the panel is opened from the pause menu. If a guard
            // is already pending, isMenuOn is left unchanged.
            if (!waitCoroutineEnd)
            {
                waitCoroutineEnd = true;
                StartCoroutine(delayUiOn(false, 2));
            }
			isCodexOn = true;
			Utils.enableDisablePlayerControl(true, base.gameObject.GetHashCode().ToString());
			Utils.enableDisableScrolling(true, base.gameObject.GetHashCode().ToString());

            // Parks and hides the pause menu so the panel takes its place.
            if (menu != null)
            {
                menu.transform.position = new Vector3(3225f, 156f, -15f);
                menu.SetActive(false);
            }
		}


        private void MoveCameraFromPortal()
        {
			
            if (_fromPortal != null)
            {
                // Finds the entry point named "<level>-<portal>", where the level is still the one
                // being left.
                startPoint = GameObject.Find(_currentLevelName + "-" + _fromPortal);
                if (startPoint != null)
                {

                    // Portails latéraux, mais si ghost a sauvé le ravenmaster la caméra peut se trouver de l'autre côté...
					
					// Calcul minX et minY camera en fonction du resizeOnY && resizeOnX.
					float camHeight = Camera.main.orthographicSize;
					// Here camHeight is half the view height (orthographicSize) and camWidth half
					// the width. If the view cannot fit on an axis, it is centred on world 0;
					// otherwise it is shifted inside. With camMaxX 20, half-width 8.9 and entry x
					// 15: 15 + 8.9 = 23.9 > 20, so new_X = 15 - 3.9 = 11.1.
					float camWidth = Camera.main.aspect * camHeight;
					
					double new_X = startPoint.transform.position.x;
					double new_Y = startPoint.transform.position.y;
					
					if (new_X + camWidth > camMaxX && new_X - camWidth < camMinX)
					{
						new_X = 0;
					}
					else if (new_X + camWidth > camMaxX)
					{
						new_X -= (new_X + camWidth) - camMaxX;
					}
					else if (new_X - camWidth < camMinX)
					{
						new_X -= (new_X - camWidth) - camMinX;
					}
					
					if (new_Y + camHeight > camMaxY && new_Y - camHeight < camMinY)
					{
						new_Y = 0;
					}
					else if (new_Y + camHeight > camMaxY)
					{
						new_Y -= (new_Y + camHeight) - camMaxY;
					}
					else if (new_Y - camHeight < camMinY)
					{
						new_Y -= (new_Y - camHeight) - camMinY;
					}
					
					// z is set to -10, in front of the ghost's -4.
					Camera.main.transform.position = new Vector3((float)new_X, (float)new_Y, -10f);
					
					//On place le fantome de façon approprié
                    Transform t = startPoint.transform.FindChild("ghostiePosition");
					// The optional "ghostiePosition" child is read before startPoint moves,
					// because moving the parent also moves the child.
					Vector3 tempPos = (t != null) ? t.position : Vector3.zero;
                    // Update pins the camera to startPoint for 0.5 s, so startPoint now sits on
                    // the clamped camera position.
                    startPoint.transform.position = Camera.main.transform.position;
                    if (t != null)
                    {
                        _player.transform.position = tempPos;
				  		
				  		// Left and Right portals offset y, Top and Down portals offset x, matched
				  		// by substring of the portal name. An offset of 1.5 with echelleGhost 2
				  		// moves the ghost by 3 on that axis.
				  		if(!float.IsNaN(_positionGhost))
						{
							// l'information de position du ghost est en unit de l'ancien level
							// il faut donc la mettre a l'echelle du nouveau niveau
                            float echelle = info.echelleGhost;
							if(_fromPortal.Contains("Left") || _fromPortal.Contains("Right"))
							{
                                _player.transform.position = new Vector3(_player.transform.position.x, _player.transform.position.y + (_positionGhost * echelle), _player.transform.position.z);
							}
							else if(_fromPortal.Contains("Top") || _fromPortal.Contains("Down")){
                                _player.transform.position = new Vector3(_player.transform.position.x + (_positionGhost * echelle), _player.transform.position.y, _player.transform.position.z);
							}
						}
                    }
                    // The ghost stays disabled, the cursor frozen and the camera pinned until
                    // Update sees timer pass 0.5 s.
                    _player.GetComponent<GhostieComponent>().enabled = false;
					timer = 0;
					disableRefreshCursor = true;
				}
            }
            else
            {
                // Without a portal, the ghost is placed at the camera's x and y with z -4.
                _player.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, -4f);
            }
            // Cleared so a later load without a portal click takes the no-portal path.
            _fromPortal = null;
        }
		
		public void showMapAnimSigil(int zone)
		{
			// Turns off the HUD shortcuts so Escape and Tab cannot close the map, and applies the
			// same locks as opening the map with Tab.
			disableHUD = true;
			isMapOn = true;
			Utils.enableDisablePlayerControl(true, base.gameObject.GetHashCode().ToString());
			Utils.enableDisableScrolling(true ,base.gameObject.GetHashCode().ToString());
			Utils.enableDisablePortal(0, base.gameObject.GetHashCode().ToString());
			Utils.enableDisableObject(0, base.gameObject.GetHashCode().ToString());

			GameObject.Find("Maps").GetComponent<MapInstantiator>().showMapSigil(zone);
		}
		public void closeMapSigil(string cutsceneTutoName, string idMessage)
		{
			// Reverses showMapAnimSigil's locks and flags immediately, without the delayed path.
			disableHUD = false;
			isMapOn = false;
			Utils.enableDisablePlayerControl(false, base.gameObject.GetHashCode().ToString());
			Utils.enableDisableScrolling(false, base.gameObject.GetHashCode().ToString());
			Utils.enableDisablePortal(1, base.gameObject.GetHashCode().ToString());
			Utils.enableDisableObject(1, base.gameObject.GetHashCode().ToString());
			GameObject.Find("Maps").GetComponent<MapInstantiator>().activePortals();
			GameObject.Find("Maps").GetComponent<MapInstantiator>().hideMap();
			// An empty name skips the tutorial. Otherwise it is shown once, and recording the
			// cutscene stops it from showing again.
			if(cutsceneTutoName != string.Empty && !GameSingleton.Instance.GameDataManager.CutScenes.Contains(cutsceneTutoName))
			{
				GameObject.Find("Canvas_UI").GetComponent<DisplayTutoBox>().Display(string.Empty, idMessage, new Vector3(0,0,0), cutsceneTutoName, true, true);
				GameSingleton.Instance.GameDataManager.UpdateCutScene(cutsceneTutoName);
				
			}
			//si le ghost est en train de courir, il faut vérifier que son curseur ne soit pas à l'opposé du mouvement
			PointerMouseExit();
		}
    }
}
