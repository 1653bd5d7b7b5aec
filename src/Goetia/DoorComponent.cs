//DOOR SCRIPT

using UnityEngine;

namespace Goetia
{
	/// <summary>
	/// Opens or closes the door when named enigmas are solved. Start applies a state that is
	/// already solved without animation by swapping the sprite. Update reacts to a fresh activation
	/// (firstActivation) by switching the animator. Open uses layer 0 and closed uses layer 8, and
	/// each change rescans the A* graph so paths follow the door.
	/// </summary>
	public class DoorComponent : MonoBehaviour
	{
		public string enigmaName;
		public string enigmaCloseName;
		public GameObject portal;

		public Sprite spriteOpen;
		public Sprite spriteClose;

		public string soundDoorOpenPath;
		public string soundDoorClosePath;

		public RuntimeAnimatorController animatorClose;
		public RuntimeAnimatorController animatorOpen;

		private Animator anim;

		/// <summary>
		/// When set, opening from a solved state moves the door to endPosition and endRotation in
		/// local space.
		/// </summary>
		public bool setObjectToPositionIfEnigmaTrigg = false;
		public Vector3 endPosition = new Vector3();
		public Vector3 endRotation = new Vector3();

		public bool dontChangeTagAndLayer;
		public bool open = false;

		private GameDataManager manager;

		private GameObject enigma;
		private GameObject enigmaClose;

		private EnigmaComponent enigmaComponent;
		private EnigmaComponent enigmaCloseComponent;

		private PortalComponent portalComponent;
		private BoxCollider2D portalCollider;

		private AudioSource audioSource;

		private SpriteRenderer sprite;
		private Collider2D collider2d;

		void Start ()
		{

			// Initialization
			if (portal != null) {
				portalComponent = portal.GetComponent<PortalComponent> ();
				portalCollider = portal.GetComponent<BoxCollider2D> ();
			}

			anim = gameObject.GetComponent<Animator> ();
			audioSource = GetComponent<AudioSource> ();

			sprite = gameObject.GetComponent<SpriteRenderer> ();
			collider2d = gameObject.GetComponent<Collider2D> ();

			// manager stays null without a LevelHelper object holding a GameSingleton; the check
			// methods then rely only on the enigma objects in the scene.
			GameObject gameManager = GameObject.Find ("LevelHelper");
			if (gameManager != null) {
				GameSingleton gameSingleton = gameManager.GetComponent<GameSingleton> ();
				manager = null;
				if (gameSingleton != null) {
					manager = gameSingleton.GameDataManager;
				}
			}

			if (enigmaName != string.Empty) {
				enigma = GameObject.Find (enigmaName);
				if (enigma != null) {
					enigmaComponent = enigma.GetComponent<EnigmaComponent> ();
				}
				// Runs once here, so a door whose enigma is already solved starts open without
				// playing an animation.
				checkDoorOpen ();
			}

			if (enigmaCloseName != string.Empty) {
				enigmaClose = GameObject.Find (enigmaCloseName);
				if (enigmaClose != null) {
					enigmaCloseComponent = enigmaClose.GetComponent<EnigmaComponent> ();
				}
				// Runs after the open check, so if both enigmas are solved the door ends closed.
				checkDoorClose ();
			}
		}

		void Update ()
		{
				
			// The lookup is retried every frame until an EnigmaComponent is found.
			if (enigmaComponent == null) {

				enigma = GameObject.Find (enigmaName);
				if (enigma != null) {
					enigmaComponent = enigma.GetComponent<EnigmaComponent> ();
				}
					
			}

			if (enigmaComponent != null) {
				// firstActivation is set only by a live activTrigg, not by state restored in
				// Awake; the open flag limits this block to once per opening.
				if (enigmaComponent.firstActivation && open == false) {
					open = true;
					if (animatorOpen != null && anim != null) {
						anim.runtimeAnimatorController = animatorOpen;
					}
					if (anim != null) {
						anim.SetBool("open", true);
					}
					if (!dontChangeTagAndLayer) {
						gameObject.layer = 0;
					}
					// Rebuilds the pathfinding graph so the new layer and collider state affect
					// paths; it runs only on state changes.
					AstarPath.active.Scan();

					if (portal != null) {
						portalComponent.canIPassWithObject = true;
						// The portal must carry both PortalComponent and BoxCollider2D; its
						// collider stays enabled whether open or closed, and canIPassWithObject
						// controls passage.
						portalCollider.enabled = true;
					}
				}

			}

			if (enigmaCloseComponent != null) {
				if (enigmaCloseComponent.firstActivation && open == true) {
					open = false;
					if (anim != null) {
						// Closing always assigns animatorClose, even when it is null, whereas
						// opening keeps the current controller if animatorOpen is unset.
						anim.runtimeAnimatorController = animatorClose;
						anim.SetBool("close",true);
					}
					if (!dontChangeTagAndLayer) {
						gameObject.layer = 8;
					}
					AstarPath.active.Scan();

					if (portal != null) {
						portalComponent.canIPassWithObject = false;
						portalCollider.enabled = true;
					}
				}

			}
		}

		public void playOpenSound ()
		{
			// Loads the clip from Resources under "sounds/" on every call.
			audioSource.clip = (AudioClip)Resources.Load ("sounds/" + soundDoorOpenPath, typeof(AudioClip));
			audioSource.Play ();
		}

		public void playCloseSound ()
		{
			audioSource.clip = (AudioClip)Resources.Load ("sounds/" + soundDoorClosePath, typeof(AudioClip));
			audioSource.Play ();
		}

		public void startOpenSound ()
		{
			playOpenSound ();
			// Loops the open sound until stopSound clears loop.
			audioSource.loop = true;
		}

		public void stopSound ()
		{
			audioSource.Stop ();
			audioSource.loop = false;
		}

		public void checkDoorClose ()
		{

			// A scene enigma object takes precedence; saved data decides only when that object is
			// not in the scene.
			if (enigmaClose != null) {

				if (enigmaCloseComponent.trigger == true) {
					Close ();
				}

			} else if (manager != null && manager.Enigmas.Contains (enigmaCloseName)) {
				Close ();
			}

		}

		private void Close ()
		{
			open = false;
			if (sprite != null) {
				sprite.sprite = spriteClose;
			}
			if (anim != null) {
				// Removing the controller keeps animation from overriding the closed sprite set
				// above.
				anim.runtimeAnimatorController = null;
			}
			if (collider2d != null) {
				if (!dontChangeTagAndLayer) {
					collider2d.enabled = true;
				}
			}
			if (!dontChangeTagAndLayer) {
				gameObject.layer = 8;
			}
			AstarPath.active.Scan();

			if (portal != null) {
				portalComponent.canIPassWithObject = false;
				portalCollider.enabled = true;
			}
		}

		public void checkDoorOpen ()
		{

			// Same precedence as checkDoorClose: the live trigger flag first, the saved enigma
			// list otherwise.
			if (enigma != null) {

				if (enigmaComponent.trigger) {

					open = true;
					if (sprite != null) {
						sprite.sprite = spriteOpen;
					}

					if (setObjectToPositionIfEnigmaTrigg) {
						transform.localPosition = endPosition;
						Quaternion newQua;
						newQua = new Quaternion ();
						newQua.eulerAngles = endRotation;
						transform.localRotation = newQua;
					}

					if (anim != null) {
						anim.runtimeAnimatorController = null;
					}

					if (collider2d != null) {
						if (!dontChangeTagAndLayer) {
							collider2d.enabled = false;
						}
					}

					if (!dontChangeTagAndLayer) {

						gameObject.layer = 0;

						// A door tagged Ground loses that tag when opened, unless
						// dontChangeTagAndLayer is set.
						if (gameObject.tag == "Ground") {
							gameObject.tag = "Untagged";
							if (collider2d != null) {
								collider2d.enabled = false;
							}
						}

					}

					AstarPath.active.Scan();

					if (portal != null) {
						portalComponent.canIPassWithObject = true;
						portalCollider.enabled = true;
					}

				}

			} else if (manager != null && manager.Enigmas.Contains(enigmaName)) {

				// Same steps as the branch above, but driven by the saved list.
				open = true;
				if (setObjectToPositionIfEnigmaTrigg) {
					transform.localPosition = endPosition;
					Quaternion newQua;
					newQua = new Quaternion();
					newQua.eulerAngles = endRotation;
					transform.localRotation = newQua;
				}

				if (sprite != null) {
					sprite.sprite = spriteOpen;
				}

				if (anim != null) {
					anim.runtimeAnimatorController = null;
				}

				if (collider2d != null) {
					if (!dontChangeTagAndLayer) {
						collider2d.enabled = false;
					}
				}

				if (!dontChangeTagAndLayer) {
					gameObject.layer = 0;

					if (gameObject.tag == "Ground") {
						gameObject.tag = "Untagged";
						if (collider2d != null) {
							collider2d.enabled = false;
						}
					}

				}

				AstarPath.active.Scan();

				if (portal != null) {
					portalComponent.canIPassWithObject = true;
					portalCollider.enabled = true;
				}

			}
		}
	} 

}
