/*
 * Lets the player's ghost possess a scene object: the ghost shrinks into it, the object tilts as
 * it moves, and the ghost grows back out on release. Each frame, Update clamps velocity, keeps the
 * object inside the level bounds, runs the PreUpdateRoutine hook for subclasses and, while a
 * possessor is set, rotates the object and steps the animation flags. RunPosses sets animPossess;
 * PlayAnimPossess shrinks the ghost until it raises finAnimPossess, and then EndAnimPossess runs.
 * RemovePossessor sets animUnPossess, which PlayAnimUnpossess and EndAnimUnpossess finish in the
 * same way. directPossess and directUnpossess switch state at once without these animations.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Goetia
{
	public class PosessibleComponent : MonoBehaviour
	{
		/// <summary>
		/// Enum order must match the options array below, because PlayCollisionSound indexes
		/// options by the enum's integer value; None has no entry and is filtered out before
		/// indexing.
		/// </summary>
		public enum ObjectMaterialSound {Book, Metal, Plastic, Rock, Key, Amulet, ScrewDriver, Small, Stick, Tin, None }
		
		//Variables for the animation system
		public bool animPossess;
		public bool finAnimPossess;
		public bool animUnPossess;
		public bool finAnimUnPossess;
		public bool isVisionable = false;
		public bool disableMessIfPossesUnblocked = false;
		public bool possesBlocked = false;
		public bool possesDisabled = false; //prevent possessor from possessing the item
		public string nomEnigmaPrereq= string.Empty;
		public bool disablePutGlowInFront = false;
		public EnigmaComponent journalEnigmaOnPossess = null;
	
		public string idMess = string.Empty;

		public ObjectMaterialSound materialSound = ObjectMaterialSound.None;
		
		public static string idMessDescriptionPosessible = "tuto_possess1";


		private string[] options = new string[]{"Book","Metal","Plastic","Rock","Key","Amulet","ScrewDriver","Small","Stick","Tin"};
		
		protected PossessorComponent possessor = null;
		public PossessorComponent Possessor
		{
			get
			{
				return this.possessor;
			}
			set
			{
				possessor = value;
			}
		}

		protected string objectSoundPath = "sounds/Sounds FX/Interactions/";

		protected GameSingleton gameSingleton;
		
		//The vision sprite
		protected SpriteRenderer visionSprite;
		protected float visionAlpha = 0.058f;

		protected GameObject glowObject;
		protected GameObject possesEffectObject;


		protected float timerSound;
		protected bool isFadeInPossesEffect;
		
		protected GameObject topRight;
		protected GameObject bottomLeft;

		/// <summary>
		/// Holds the Time.time of the last completed unpossess, or -1 if none yet.
		/// </summary>
		protected float lastUnpossess = -1f;
		
		protected GameObject objSprite;
		protected Renderer objSpriteRenderer;
		
		private AudioSource _audio;
		
		protected AudioSource Audio
		{
			get
			{
				if(this._audio == null)
				{
					this._audio = GetComponent<AudioSource>();
				}
				return this._audio;
			}
		}
		
		protected float lastGlowTest = 0f;
		protected List<string> enigmas;
		
		protected GhostieComponent ghost;

		protected GhostieComponent ghostie;

		/// <summary>
		/// Current ghost scale: taken from the level's LevelInfo, driven down to 0 while possessing
		/// and back up to that value while unpossessing.
		/// </summary>
		public float echelle = 1.0f;
		
		protected bool movementBlocked = false;

		private float velocityTMO;
		private float velocityTMT;
		
		private float targetAngle = 0f;

		protected Rigidbody2D body;
		
		private DisplayTutoBox tutoBox;
		
		/// <summary>
		/// Child objects ObjSprite, Glow and PossesEffect are optional, but the level objects
		/// _controller, topRight and bottomLeft must exist, since they are dereferenced here and in
		/// TestIsInside.
		/// </summary>
		public virtual void Awake()
		{
			this.movementBlocked = false;
			this.lastGlowTest = 0f;
			this.body = GetComponent<Rigidbody2D>();
			// Child lookups are optional here. Later methods such as directUnpossess and
			// EndAnimUnpossess dereference objSprite without a check.
			if(transform.FindChild("ObjSprite") != null)
			{
				this.objSprite = transform.FindChild("ObjSprite").gameObject;
				this.objSpriteRenderer = this.objSprite.GetComponent<Renderer>();
			}
			
			this.echelle = GameObject.Find("_controller").GetComponent<LevelInfo>().echelleGhost;
			if(gameObject.transform.Find("Glow") != null)
			{
				this.glowObject = gameObject.transform.Find("Glow").gameObject;
			}
			
			if(gameObject.transform.Find("PossesEffect") != null)
			{
				this.possesEffectObject = gameObject.transform.Find("PossesEffect").gameObject;
			}
			
			transform.localScale = new Vector3(this.echelle, this.echelle, this.echelle);
			this.topRight = GameObject.Find("topRight");
			this.bottomLeft = GameObject.Find("bottomLeft");
			TestIsInside();
			
			this.lastUnpossess = -1;
		}
		
		/// <summary>
		/// Must run after Awake, because TestEnigmaPrereq reads the enigma list fetched here and
		/// HandleRotation needs lastX and lastXX seeded with the start position.
		/// </summary>
		public virtual void Start()
		{
			this.gameSingleton = GameSingleton.Instance;
			this.enigmas = this.gameSingleton.GameDataManager.Enigmas;
			if(body != null)
			{
				// The initial physics mode comes from the GoetiaComponent flag, which is required
				// whenever there is a Rigidbody2D.
				body.isKinematic = GetComponent<GoetiaComponent>().isKinematic;
			}
			
			TestEnigmaPrereq();
			TestIsVisionable();

			ghostie = GameObject.FindGameObjectWithTag("Player").GetComponent<GhostieComponent>();
			lastX = transform.position.x;
			lastXX = transform.position.x;
		}

		/// <summary>
		/// Only for unpossessed objects: if the position leaves the rectangle spanned by bottomLeft
		/// and topRight on any side, the object jumps to the camera's x and y, keeping its own z.
		/// </summary>
		private void TestIsInside()
		{
			if(possessor == null)
			{
				Vector3 p = transform.position;
				Vector3 bl = bottomLeft.transform.position;
				Vector3 tr = topRight.transform.position;
				
				if(p.x < bl.x || p.y < bl.y || p.x > tr.x || p.y > tr.y)
				{
					Vector3 pp = Camera.main.transform.position;
					pp.z = p.z;
					transform.position = pp;
				}
			}
		}

		/// <summary>
		/// Finds the Vision sprite for visionable objects; its alpha is set at once only if a
		/// possessor with vision is already assigned.
		/// </summary>
		private void TestIsVisionable()
		{
			if(isVisionable)
			{
				visionSprite = GameObject.Find("Vision").GetComponent<SpriteRenderer>();
				if(possessor != null)
				{
					if(possessor.GetComponent<GhostieComponent>().vision)
					{
						Color c1 = visionSprite.color;
						c1.a = visionAlpha;
						visionSprite.color = c1 ;
					}
				}
			}
		}

		/// <summary>
		/// Throttled by the global glowOnTopDelay; the timer only restarts when a glow object
		/// exists, so objects without one retry every frame.
		/// </summary>
		protected void PutGlowOnFront()
		{
			if (Time.time - this.lastGlowTest > GlobalSettings.Instance.glowOnTopDelay)
			{
				if (this.glowObject != null)
				{

					Renderer r = this.glowObject.GetComponent<Renderer>();
					if (r)
					{
						r.sortingLayerName = "Foreground";
						r.sortingOrder = 9;
					}

					this.lastGlowTest = Time.time;
				}
				else
				{
					return;
				}
			}

		}
		
		/// <summary>
		/// Runs every frame from Update, so possession unlocks as soon as the prerequisite enigma
		/// is recorded; nothing here sets the flags back to blocked.
		/// </summary>
		private void TestEnigmaPrereq()
		{
			if(nomEnigmaPrereq != string.Empty)
			{
				if(enigmas.Contains(nomEnigmaPrereq))
				{
					possesDisabled = false;
					possesBlocked = false;
					if(GetComponent<MouseComponent>()!=null)
					{
						GetComponent<MouseComponent>().pointerName = "cursor_action";
					}
				}
			}
		}

		public virtual void Update()
		{
			TestEnigmaPrereq();
			TestIsInside();

			if(body != null)
			{
				// Each axis is clamped on its own to 8 units per second; for example a velocity of
				// (10, -3) becomes (8, -3).
				Vector2 velo = body.velocity;
				if(Mathf.Abs(velo.x) > 8.0f)
				{
					velo.x = 8.0f * Mathf.Sign(velo.x);
				}
				if(Mathf.Abs(velo.y) > 8.0f)
				{
					velo.y = 8.0f * Mathf.Sign(velo.y);
				}
				body.velocity = velo;
			}

			if (this.possessor == null && !this.disablePutGlowInFront)
			{
				this.PutGlowOnFront();
			}

			// Subclasses run their own per-frame logic here, after clamping and bounds checks but
			// before the animation steps.
			this.PreUpdateRoutine();

			// When no fade-in is active, the effect's alpha falls by half a unit per second until
			// it reaches zero.
			if(possesEffectObject != null)
			{
				Color c = possesEffectObject.GetComponent<SpriteRenderer>().color;
				if(!this.isFadeInPossesEffect && c.a > 0)
				{
					possesEffectObject.GetComponent<SpriteRenderer>().color = new Color(c.r,c.g,c.b,c.a-Time.deltaTime/2f);
				}
			}

			this.timerSound += Time.deltaTime;
			
			// Rotation and animation steps run only while possessed; body must exist here, since
			// it is used without a check.
			if(null != this.possessor)
			{
				//If it's posessed, we need to rotate it from its movements.
				this.body.freezeRotation = true;
				this.HandleRotation();
				this.PlayAnimations();
			}
			else if(body != null)
			{
				this.body.freezeRotation = false;
			}	
		}

		protected virtual void PreUpdateRoutine()
		{
		}
		
		private float lastX;
		private float lastXX;
		
		/// <summary>
		/// Skipped during cutscenes, which also leaves lastX and the velocity history unchanged
		/// until the cutscene ends.
		/// </summary>
		protected virtual void HandleRotation()
		{
			if(CutSceneComponent.InCutscene)
				return;
				
			// The mean of the last two x steps, which equals half the distance since two frames
			// ago.
			float moveAcc = ((transform.position.x-lastX)+((lastX-lastXX)))/2f;
			
			// Averages the body's x velocity from the two previous frames with the position-based
			// velocity of this frame to smooth out jitter.
			float vel = (velocityTMT+velocityTMO+moveAcc/Time.deltaTime)/3f;
			velocityTMT = velocityTMO;
			velocityTMO = body.velocity.x;
			lastXX = lastX;
			lastX = transform.position.x;
			
			float angle = 0f;
			if(Mathf.Abs(vel) > 0.3f)
			{
				// Since this branch needs a speed above 0.3, the Min always gives 1, so the tilt
				// is exactly 315 degrees when moving right and 45 when moving left. For example,
				// going from targetAngle 0 toward 315, the short-way step is -45, a third is -15,
				// and the target becomes 345.
				angle = (((Mathf.Sign(vel)*(-45.0f)*Mathf.Min((Mathf.Abs(vel)/0.3f),1.0f))+360f)%360f);
			}

			// Moves the target one third of the way toward the new angle each frame, the short way
			// round. RotateTowards then caps the turn at 90 degrees per second.
			targetAngle = (targetAngle+((angle-targetAngle+540f)%360f-180f)/3f+360f)%360f;
			Quaternion current = this.gameObject.transform.rotation;
			Quaternion target = Quaternion.Euler(0,0,targetAngle);
			
			this.gameObject.transform.rotation = Quaternion.RotateTowards(current, target, 90f*Time.deltaTime);
		}
		
		/// <summary>
		/// The possess and unpossess checks are separate, so a frame can step one of each; a
		/// phase's end method runs on the frame after its animation raises the fin flag.
		/// </summary>
		protected virtual void PlayAnimations()
		{
			if(this.animPossess)
			{
				this.PlayAnimPossess();
			}
			else if(this.finAnimPossess)
			{
				this.EndAnimPossess();
			}
			if(this.animUnPossess)
			{
				this.PlayAnimUnpossess();
			}
			else if(this.finAnimUnPossess)
			{
				this.EndAnimUnpossess();
			}
		}

		/// <summary>
		/// Possession never starts while blocked (an idMess message is shown instead), and calling
		/// this while possessed only calls Unpossess on a possessor that holds this object.
		/// </summary>
		public virtual void RunPosses()
		{
			if(!possesBlocked)
			{
				if(null != possessor)
				{
					if(possessor.Possessed == this)
					{
						possessor.Unpossess();
					}
				}
				else
				{
					GameObject go = GameObject.FindGameObjectWithTag("Player");
					if(null != go)
					{
						PossessorComponent pc = go.GetComponent<PossessorComponent>();
						if(null != pc)
						{
							
							// Setting animPossess hands control to PlayAnimations from the next
							// Update, because possessor is now set.
							this.animPossess = true;
							this.possessor = pc;
							isFadeInPossesEffect = true;
							
							
							this.ghost = this.possessor.GetComponent<GhostieComponent>();
							Vector3 target = new Vector3(transform.position.x,transform.position.y,-4f);
							
							// Sends the ghost to the object's position on z -4 and keeps it there
							// with no stopping distance and without pathfinding until
							// EndAnimPossess turns A* back on.
							ghost.Target = target;
							ghost.isTargetLocked = true;
							ghost.distArret = 0f;
							ghost.Astar = false;
							this.possessor.GetComponent<CharacterSoundComponent>().playSound(CharacterSoundComponent.POSSES, 0.5f);
							
							Transform t = this.transform.FindChild("ObjSprite");
							if(t != null)
							{
								this.objSprite = t.gameObject;
								if(this.objSpriteRenderer == null)
								{
									this.objSpriteRenderer = this.objSprite.GetComponent<SpriteRenderer>();
								}
								this.objSpriteRenderer.sortingLayerName = "Foreground";
							}

							Transform g = this.gameObject.transform.Find("Glow");
							if(g != null)
							{
								if(this.glowObject == null)
								{
									this.glowObject = this.gameObject.transform.Find("Glow").gameObject;
								}
								this.glowObject.GetComponent<SpriteRenderer>().sortingLayerName = "Foreground";
								this.glowObject.GetComponent<SpriteRenderer>().sortingOrder = 0;
								glowObject.layer = 18;
							}
							
							this.possessor.Possess(this);
							
							// Mode 0 under this object's hash key; EndAnimPossess passes mode 1
							// with the same key when the shrink finishes.
							this.enableDisable(0);
						}
					}
				}	
			}
			else
			{
				if(idMess != string.Empty)
				{
					this.gameObject.GetComponent<MessageBoxComponent>().Display(string.Empty, this.idMess);
				}
			}
		}


		public void RemovePossessor()
		{
			this.RemovePossessor(false);
		}

		/// <summary>
		/// Ignored while the possess animation is still running. The isKinematic value applies at
		/// once, but while the object stays possessed PlayAnimUnpossess sets the body kinematic
		/// again each frame.
		/// </summary>
		public void RemovePossessor(bool isKinematic)
		{
			if(!this.animPossess)
			{
				if(this.possessor != null)
				{
					Utils.enableDisablePlayerControl(true, this.gameObject.GetHashCode().ToString() );
				}

				this.animUnPossess = true;
				this.gameObject.transform.parent = GameObject.Find("Stuff").transform;
				this.body.isKinematic = isKinematic;
			}
		}

		/// <summary>
		/// Needs possessor assigned and an ObjSprite child beforehand, since both are used without
		/// checks.
		/// </summary>
		public void directPossess()
		{
			this.body.isKinematic = true;
			
			if(this.glowObject == null && this.gameObject.transform.Find("Glow") != null)
			{
				this.glowObject = this.gameObject.transform.Find("Glow").gameObject;
			}
			this.objSprite = this.transform.FindChild("ObjSprite").gameObject;
			this.objSpriteRenderer = this.objSprite.GetComponent<Renderer>();
			if(this.glowObject != null)
			{
				glowObject.layer = 18; // unblockITEM

				this.glowObject.GetComponent<SpriteRenderer>().sortingLayerName = "Foreground";
				this.glowObject.GetComponent<SpriteRenderer>().sortingOrder = 0;//BACK
			}
			this.objSpriteRenderer.sortingLayerName = "Foreground";
			
			this.body.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
			// The body is kinematic now, while the GoetiaComponent flag is cleared 0.3 seconds
			// later by delayGoetiaKinematic.
			StartCoroutine("delayGoetiaKinematic");

			// Jumps straight to the end state of the shrink animation, so the ghost is resized to
			// 0 without any animation frames.
			this.echelle = 0.0f;
			this.possessor.GetComponent<GhostieComponent>().resizeGhost(this.echelle);
			if(gameObject.transform.Find("Glow") != null)
			{
				this.glowObject = gameObject.transform.Find("Glow").gameObject;
				Color c = this.glowObject.GetComponent<SpriteRenderer>().color;
				this.glowObject.GetComponent<SpriteRenderer>().color = new Color(c.r,c.g,c.b,0.5f);

				
			}
			this.possessor.Possess(this);
			
			// Collider stays off until directUnpossess or EndAnimUnpossess turns it back on.
			this.GetComponent<Collider2D>().enabled = false;
		}
		
		private IEnumerator delayGoetiaKinematic()
		{
			yield return new WaitForSeconds(0.3f);
			GetComponent<GoetiaComponent>().isKinematic = false;
		}

		/// <summary>
		/// Needs possessor still set and objSpriteRenderer present; it finishes by restoring the
		/// ghost to the level's scale, skipping the grow animation.
		/// </summary>
		public virtual void directUnpossess()
		{
			//Reactivate enigma triggers
			this.enableDisable(1);
			this.GetComponent<Collider2D>().enabled = true;

			this.objSpriteRenderer.sortingLayerName = "Character";
			if(this.glowObject != null)
			{
				this.glowObject.GetComponent<SpriteRenderer>().sortingLayerName = "Character";
			}
			
			this.gameObject.transform.parent = GameObject.Find("Stuff").transform;
			
			Utils.enableDisableScrolling(false, this.gameObject.GetHashCode().ToString() );
			
			if(this.glowObject != null)
			{
				this.glowObject.layer = 23; // do not block mouse
			}
		
			this.body.isKinematic = false;	
		
			this.body.collisionDetectionMode = CollisionDetectionMode2D.Discrete;
			
			Utils.enableDisablePlayerControl(false, this.gameObject.GetHashCode().ToString() );

			this.finAnimUnPossess = false;

			this.possessor.Unpossess();
			this.possessor = null;
			this.lastUnpossess = Time.time;

			this.echelle = GameObject.Find("_controller").GetComponent<LevelInfo>().echelleGhost;
			this.ghostie.resizeGhost(this.echelle);
		}
		
		/// <summary>
		/// Only triggers tagged SoundDetection play a sound, only while unpossessed, and at most
		/// once per half second, since timerSound resets only when a clip plays.
		/// </summary>
		void OnTriggerEnter2D(Collider2D other){
			if(other.tag != "SoundDetection" || possessor != null)
				return;
			
			if(this.timerSound>0.5f)
			{
				this.PlayCollisionSound(other.GetComponent<GroundSoundComponent>());
			}
		}
		
		/// <summary>
		/// Grass and gravel each use one clip for every material; any other ground type builds the
		/// path as material name, underscore, ground type, e.g. Metal on type T loads
		/// Interactions/Metal_T.
		/// </summary>
		private void PlayCollisionSound(GroundSoundComponent gsc)
		{
			if(null == gsc || gsc.TypeColliderSound == string.Empty)
				return;
			
			if (this.materialSound == ObjectMaterialSound.None)
			{
				return;
			}
			
			string clipPath = string.Empty;
			
			if (gsc.TypeColliderSound == "GRASS")
			{
				clipPath = this.objectSoundPath+"GRASS";
			}
			else if (gsc.TypeColliderSound == "GRAVEL")
			{
				clipPath = this.objectSoundPath+"GRAVEL";
			}
			else
			{
				clipPath = this.objectSoundPath + this.options[(int) this.materialSound];
				clipPath = clipPath + "_" + gsc.TypeColliderSound;
			}

			
			Audio.clip = Resources.Load(clipPath,typeof(AudioClip)) as AudioClip;
			Audio.Play();
			timerSound = 0.0f;
		}
		
		
		/// <summary>
		/// This object's hash code is the key passed here and to the scrolling and player-control
		/// toggles throughout this class.
		/// </summary>
		protected void enableDisable(int mode)
		{
			Utils.enableDisableObject(mode,this.gameObject.GetHashCode().ToString() );
			Utils.enableDisablePortal(mode,this.gameObject.GetHashCode().ToString() );
		}

		/**
		 * These following ANIMATION functions are used to stlyze the Ghostie. 
		 **/
		private void PlayAnimPossess()
		{
			// One frame of the shrink: the scale falls by half a unit per second, so from 1.0 it
			// reaches 0 after about two seconds.
			Utils.enableDisableScrolling(true,this.gameObject.GetHashCode().ToString() );
			if(ghost.disabled)
			{
				ghost.ForceMovementToTarget();
			}
			
			if(!this.body.isKinematic)
			{
				this.body.isKinematic = true;
			}
			if(echelle > 0.0f )
			{
				echelle -= Time.deltaTime/2f;
				if(this.glowObject != null)
				{
					Color c = glowObject.GetComponent<SpriteRenderer>().color;
					if(c.a < 0.5)
					{
						glowObject.GetComponent<SpriteRenderer>().color = new Color(c.r,c.g,c.b,c.a+Time.deltaTime/2f);
					}
				}
				
				if(this.possesEffectObject != null)
				{
					Color c = possesEffectObject.GetComponent<SpriteRenderer>().color;
					// The effect brightens until its alpha reaches 0.5, then fade-in stops and
					// Update fades it back out.
					if(isFadeInPossesEffect)
					{
						if(c.a < 0.5)
						{
							possesEffectObject.GetComponent<SpriteRenderer>().color = new Color(c.r,c.g,c.b,c.a+Time.deltaTime/2f);
						}
						else
						{
							isFadeInPossesEffect = false;
						}
					}
				}
				if(ghostie.vision && isVisionable)
				{
					if(visionSprite.color.a < visionAlpha)
					{
						visionSprite.color = new Color(visionSprite.color.r,visionSprite.color.g,visionSprite.color.b,visionSprite.color.a+0.005f);
					}
				}
			}
			else
			{
				// Clamping to exactly 0 is what lets PlayAnimUnpossess recognise its first frame
				// by an equality test.
				echelle = 0.0f;
				this.finAnimPossess = true;
				this.animPossess = false;
			}
			ghostie.resizeGhost(this.echelle);
		}
		
		/// <summary>
		/// One frame of the grow-back: the scale rises by 0.02 per frame rather than per second, so
		/// going from 0 to 1.0 takes 50 frames whatever the frame rate.
		/// </summary>
		private void PlayAnimUnpossess()
		{
			
			this.body.isKinematic = true;
			Utils.enableDisableScrolling(true,this.gameObject.GetHashCode().ToString() );
			float sizeFinal = GameObject.Find("_controller").GetComponent<LevelInfo>().echelleGhost;
			if(echelle < sizeFinal)
			{
				// True only on the first frame after possession, so the unpossess sound and the
				// mode-0 toggle happen once.
				if(echelle == 0.0f )
				{
					this.possessor.GetComponent<CharacterSoundComponent>().playSound(CharacterSoundComponent.UNPOSSES);
					this.enableDisable(0);
				}
				echelle += 0.02f;
				if(this.glowObject != null)
				{
					Color c = glowObject.GetComponent<SpriteRenderer>().color;
					if(c.a >= 0.0f )
					{
						glowObject.GetComponent<SpriteRenderer>().color = new Color(c.r,c.g,c.b,c.a-0.02f);
					}
				}
				if(ghostie.vision && isVisionable)
				{
					if(visionSprite.color.a > 0f)
					{
						visionSprite.color = new Color(visionSprite.color.r,visionSprite.color.g,visionSprite.color.b,visionSprite.color.a-0.005f);
					}
				}
			}
			else
			{
				echelle = sizeFinal;
				this.finAnimUnPossess = true;
				this.animUnPossess = false;
			}
			ghostie.resizeGhost(this.echelle);
		}

		
		/// <summary>
		/// Ends possession: the object stays kinematic with continuous collision, the possessor is
		/// moved onto it, and the tutorial box is shown only the first time, which the recorded
		/// tutoPosessible cutscene marks.
		/// </summary>
		protected virtual void EndAnimPossess()
		{
			this.isFadeInPossesEffect = false;
			this.enableDisable(1);
			this.GetComponent<Collider2D>().enabled = false;
			
			Utils.enableDisableScrolling(false,this.gameObject.GetHashCode().ToString() );
			
			this.body.isKinematic = true;
			this.GetComponent<GoetiaComponent>().isKinematic = false;
			
			this.body.collisionDetectionMode = CollisionDetectionMode2D.Continuous;

			this.possessor.transform.position = this.gameObject.transform.position;
			
			this.ghostie.isTargetLocked = false;
			this.ghostie.Astar = true;
			this.finAnimPossess = false;
	
			if(!GameSingleton.Instance.GameDataManager.CutScenes.Contains("tutoPosessible"))
			{
				tutoBox = GameObject.Find("Canvas_UI").GetComponent<DisplayTutoBox>();
		
				tutoBox.Display(string.Empty, PosessibleComponent.idMessDescriptionPosessible, new Vector3(-9000f,9000f,0f),"tutoPosessible",false, true);
				GameSingleton.Instance.GameDataManager.UpdateCutScene("tutoPosessible");
			}
			
			
			// The object's own message is shown after the tutorial unless
			// disableMessIfPossesUnblocked is set.
			if (this.idMess != string.Empty && !this.disableMessIfPossesUnblocked)
			{
				this.gameObject.GetComponent<MessageBoxComponent>().Display(string.Empty, this.idMess);
			}
		}
		
		/// <summary>
		/// Ends unpossession: restores the collider, sorting layers and dynamic physics, lets any
		/// MiniGame-tagged object re-enable modes 1 and 2, then releases the possessor and stamps
		/// lastUnpossess.
		/// </summary>
		protected virtual void EndAnimUnpossess()
		{
			this.enableDisable(1);
			this.GetComponent<Collider2D>().enabled = true;	

			GameObject miniGame = GameObject.FindGameObjectWithTag("MiniGame");
			if(null != miniGame)
			{
				miniGame.SendMessage("enableDisable", 1);
				miniGame.SendMessage("enableDisable", 2);
			}
			
			this.objSpriteRenderer.sortingLayerName = "Character";
			if(this.glowObject != null)
			{
				this.glowObject.GetComponent<SpriteRenderer>().sortingLayerName = "Character";
			}
			
			this.gameObject.transform.parent = GameObject.Find("Stuff").transform;
			
			Utils.enableDisableScrolling(false,this.gameObject.GetHashCode().ToString() );
			
			if(this.glowObject != null)
			{
				this.glowObject.layer = 23; // do not block mouse
			}
			
			this.body.isKinematic = false;	
			
			this.body.collisionDetectionMode = CollisionDetectionMode2D.Discrete;
			
			Utils.enableDisablePlayerControl(false, this.gameObject.GetHashCode().ToString() );

			
			this.possessor.Unpossess();
			this.possessor = null;
			this.lastUnpossess = Time.time;

			this.finAnimUnPossess = false;
			
			// tutoBox is set only when EndAnimPossess showed the tutorial, so the box is closed
			// only in that case.
			if(tutoBox != null)
			{
				tutoBox.CloseTuto("tutoPosessible");
			}
		}
	}
}
