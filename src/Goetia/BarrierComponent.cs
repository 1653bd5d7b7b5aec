/*
 * Shows a barrier sprite that fades in and blinks while the player is near and fades out when the
 * player leaves, and removes the barrier once enigmaName is solved. Start destroys it at once if
 * the enigma is already recorded. A solved barrier without glow fades its sound; once sprite and
 * sound are gone it moves to layer 0, rescans the A* graph and sets borderEnd, and the fade code
 * then destroys it. A solved barrier with glow plays that animation and is destroyed. Touching it
 * while possessing objectToPossesToTriggEnigma fires the linked enigma and turns the collider into
 * a trigger.
 */
using UnityEngine;
using System.Collections;

namespace Goetia {
    public class BarrierComponent : MonoBehaviour {
        public string enigmaName;
        public string enigmaToTrigger;
        public string objectToPossesToTriggEnigma;
        /// <summary>
        /// Radius in world x and y within which the barrier shows; it is set to -1 once the enigma
        /// is solved, so the near branch can no longer run.
        /// </summary>
        public float distanceInteractGhost = 4;

        public Animator glow;
        public RuntimeAnimatorController animatorController;

        /// <summary>
        /// Last sprite colour read by the fade code; its alpha decides between fading in and
        /// blinking.
        /// </summary>
        private Color oldColor;
        private bool disableBlink = false;
        /// <summary>
        /// Set when the fade-in reaches full alpha; from then on the sprite blinks instead of
        /// fading in.
        /// </summary>
        private bool isShow;
        private float timerBlink = 0;
        /// <summary>
        /// Blink direction: true raises alpha and false lowers it, flipped every 2 seconds.
        /// </summary>
        private bool blinkFadeIn;

        private GameDataManager gdm;
        /// <summary>
        /// Set once the solved barrier's sprite and sound are gone; the far branch then destroys
        /// the object when alpha reaches zero.
        /// </summary>
        private bool borderEnd = false;
        private GameObject ghost;
        private EnigmaComponent enigmaComponentToTrigger;
        private SpriteRenderer sprite;
        private PossessorComponent ghostPossessor;
        private Collider2D collider2d;

        private AudioSource audios;


        void Start() {
            ghost = GameObject.FindGameObjectWithTag("Player");
            ghostPossessor = ghost.GetComponent<PossessorComponent>();
            collider2d = GetComponent<Collider2D>();
            sprite = GetComponent<SpriteRenderer>();
            this.oldColor = this.sprite.color;
            this.gdm = GameSingleton.Instance.GameDataManager;
            // The enigma to fire is found by object name; if no such object exists,
            // enigmaComponentToTrigger stays null.
            GameObject goToGet = GameObject.Find(enigmaToTrigger);
            if (goToGet != null) {
                enigmaComponentToTrigger = goToGet.GetComponent<EnigmaComponent>();
            }

            // A barrier whose enigma is already in the saved data is removed on load.
            if (gdm.Enigmas.Contains(enigmaName)) {
                Destroy(gameObject);
            }

            this.audios = GetComponent<AudioSource>();
        }

        void Update() {
            if (enigmaName != string.Empty && gdm.Enigmas.Contains(enigmaName)) {
                if (glow == null) {
                    this.distanceInteractGhost = -1;
                    // Volume drops by one unit per second, so a full-volume source is silent after
                    // about a second.
                    if (this.audios != null) 
                        this.audios.volume -= Time.deltaTime;
                    if (sprite.color.a <= 0) {
                        if (audios == null || audios.volume <= 0) {
                            this.gameObject.layer = 0;
                            // Rescanning after the move to layer 0 rebuilds the A* graph with the
                            // barrier on the Default layer.
                            AstarPath.active.Scan();
                            this.borderEnd = true;
                        }
                    }
                } else {
                    if (sprite.color.a <= 0) {
                        this.gameObject.layer = 0;
                        AstarPath.active.Scan();
                        Destroy(gameObject);
                    } else {
                        // The glow animator gets its controller only after the enigma is solved.
                        glow.runtimeAnimatorController = animatorController;
                        // From the wait state the play trigger starts the glow, and once the end
                        // state is reached the barrier is removed.
                        if (glow.GetCurrentAnimatorStateInfo(0).IsName("wait") && sprite.color.a > 0) {
                            glow.SetTrigger("play");
                        } else if (glow.GetCurrentAnimatorStateInfo(0).IsName("end")) {
                            if (sprite.color.a > 0) {
                                this.gameObject.layer = 0;
                                AstarPath.active.Scan();
                                Destroy(gameObject);
                            }
                        }
                    }
                }
            }
            if (!disableBlink) {
                float x1 = ghost.transform.position.x;
                float y1 = ghost.transform.position.y;
                float x2 = gameObject.transform.position.x;
                float y2 = gameObject.transform.position.y;

                // Distance is measured in the x/y plane only; for example, the player at (3,4) and
                // the barrier at (0,0) gives 5.
                float distance = Mathf.Sqrt(Mathf.Pow(x1 - x2, 2) + Mathf.Pow(y1 - y2, 2));
                if (distance < distanceInteractGhost && !this.borderEnd) {
                    // Fade-in: alpha rises by one per second until oldColor holds an alpha of 1 or
                    // more, and then isShow switches to blinking.
                    if (oldColor.a < 1 && !isShow) {
                        oldColor = this.sprite.color;
                        Color newColor = new Color(oldColor.r, oldColor.g, oldColor.b, oldColor.a + Time.deltaTime);
                        this.sprite.color = newColor;
                    } else if (!isShow) {
                        isShow = true;
                    }
                    if (isShow) {
                        // Blink: alpha moves by a third per second for 2 seconds each way, so a
                        // full cycle lasts 4 seconds and swings alpha by about 0.67.
                        timerBlink += Time.deltaTime;

                        if (blinkFadeIn) {
                            oldColor = this.sprite.color;
                            Color newColor = new Color(oldColor.r, oldColor.g, oldColor.b, oldColor.a + Time.deltaTime / 3f);
                            this.sprite.color = newColor;
                        } else {
                            oldColor = this.sprite.color;
                            Color newColor = new Color(oldColor.r, oldColor.g, oldColor.b, oldColor.a - Time.deltaTime / 3f);
                            this.sprite.color = newColor;
                        }

                        if (timerBlink > 2f) {
                            timerBlink = 0;
                            blinkFadeIn = !blinkFadeIn;
                        }
                    }
                } else {
                    // Fade-out when the player is far or the barrier is finished; clearing isShow
                    // makes the next approach fade in again before blinking.
                    if (oldColor.a > 0) {
                        isShow = false;
                        oldColor = this.sprite.color;
                        Color newColor = new Color(oldColor.r, oldColor.g, oldColor.b, oldColor.a - Time.deltaTime);
                        this.sprite.color = newColor;
                    } else if (borderEnd) {
                        Destroy(gameObject);
                    }
                }
            }
        }

        void OnTriggerEnter2D(Collider2D other) {
            // An empty objectToPossesToTriggEnigma turns this check off, and otherwise the
            // possessed name must match exactly.
            if (objectToPossesToTriggEnigma != string.Empty && ghostPossessor.Possessed != null && ghostPossessor.Possessed.name == objectToPossesToTriggEnigma) {
                enigmaComponentToTrigger.activTrigg();
                this.gameObject.layer = 0;
                AstarPath.active.Scan();
                // Once the collider is a trigger, the player passes through from then on.
                collider2d.isTrigger = true;
            }
        }

        /// <summary>
        /// Lowers alpha by one per second, yielding each frame, until it reaches zero.
        /// </summary>
        IEnumerator FadeOut() {
            while (sprite.color.a > 0f) {
                oldColor = sprite.color;
                Color newColor = new Color(oldColor.r, oldColor.g, oldColor.b, oldColor.a - Time.deltaTime);
                sprite.color = newColor;
                yield return null;
            }
        }
    }
}
