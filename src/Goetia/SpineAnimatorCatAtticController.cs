/*
 * Drives a cat cutscene from an Animator. Start finds the start and end enigmas by object name,
 * along with the save data and the player. Each Update waits for the start enigma to fire while no
 * action bar or message box is open, then sets the animator's go bool and either locks the game
 * for a cutscene or records it at once. While TravelingCamera is on, the main camera eases toward
 * cameraEndPosition. When layer 0 reaches AnimatorLastState, the ending runs once: unlock, record,
 * fire the end enigma and show messageEnd.
 */
using UnityEngine;

namespace Goetia
{
    //Control several transition of animation of the cat of the attics, and triggered the game to enter in cutscene mode
    public class SpineAnimatorCatAtticController : SpineAnimatorFunctionController
    {

        protected bool TravelingCamera;
        public string EnigmaNameGo;
        public string boolGoName;
        public string AnimatorLastState;
        public string EnigmaToTriggerAtTheEnd;
        public string messageEnd;

        public bool isCutscene = true;
        public string cutsceneName;

        public Vector3 cameraEndPosition;

        protected Animator animator;
        protected EnigmaComponent enigmaGo;
        protected EnigmaComponent enigmaEnd;
        protected bool isEnd;
        protected GameObject player;
        protected bool go;

        protected GameDataManager gdm;


        protected float timer;

        public virtual void Start()
        {
            animator = GetComponent<Animator>();
            GameObject e = GameObject.Find(EnigmaNameGo);
            if (e != null)
            {
                enigmaGo = e.GetComponent<EnigmaComponent>();
            }
            e = GameObject.Find(EnigmaToTriggerAtTheEnd);
            if (e != null)
            {
                enigmaEnd = e.GetComponent<EnigmaComponent>();
            }
            
            gdm = GameSingleton.Instance.GameDataManager;
            player = GameObject.FindWithTag("Player");
            

        }

        /// <summary>
        /// Any non-zero start turns camera travel on; 0 turns it off.
        /// </summary>
        public void startTraveling(int start)
        {
            if (start == 0)
            {
                TravelingCamera = false;
            }
            else
            {
                TravelingCamera = true;
            }
        }

        /// <summary>
        /// Lock and unlock mirror each other with inverted arguments, and every Utils call in both
        /// branches uses this object's hash code, as a string, as its key.
        /// </summary>
        protected void blockunblockGame(bool block)
        {
            if (block)
            {
                player.GetComponent<GhostieComponent>().Astar = false;
                Utils.enableDisablePlayerControl(true, this.gameObject.GetHashCode().ToString());
                Utils.enableDisableObject(0, this.gameObject.GetHashCode().ToString());
                Utils.enableDisablePortal(0, this.gameObject.GetHashCode().ToString());
                startBlackBar();
                Utils.enableDisableScrolling(true, this.gameObject.GetHashCode().ToString());
            }
            else
            {
                player.GetComponent<GhostieComponent>().Astar = true;
                Utils.enableDisablePlayerControl(false, this.gameObject.GetHashCode().ToString());
                Utils.enableDisableObject(1, this.gameObject.GetHashCode().ToString());
                Utils.enableDisablePortal(1, this.gameObject.GetHashCode().ToString());
                stopBlackBar();
                Utils.enableDisableScrolling(false, this.gameObject.GetHashCode().ToString());
            }
        }

        public virtual void Update()
        {
            GameObject action = GameObject.FindGameObjectWithTag("ActionBar");
            GameObject msg = GameObject.FindGameObjectWithTag("MessageBox");
            if (enigmaGo.trigger && action == null && msg == null && go == false)
            {
                // A cutscene already listed in the save data never starts again, and go limits
                // this branch to a single run.
                if (!gdm.CutScenes.Contains(this.cutsceneName))
                {
                    if (isCutscene)
                    {
                        blockunblockGame(true);
                    }
                    else
                    {
                        // Without a cutscene the game stays playable, and the entry is recorded as
                        // soon as the animation starts.
                        gdm.UpdateCutScene(this.cutsceneName);
                    }

                    go = true;
                    animator.SetBool(boolGoName, true);
                }
                
            }

            if (this.TravelingCamera)
            {
                Vector3 direction = this.cameraEndPosition - Camera.main.transform.position;
                float magnitude = direction.magnitude;
                direction.Normalize();
                // Each frame covers 1/80 of the remaining distance, so the approach slows as it
                // nears: 8 units away, the step is 0.1.
                Vector3 newPos = Camera.main.transform.position + direction * magnitude / 80f;
                // When the rebound changes an axis, the target is moved to the same value so the
                // remaining distance can still shrink toward zero.
                Vector3 reboundPos = ReboundCameraTravelling.ReboundCamera(newPos);
                if (reboundPos.x != newPos.x)
                {
                    newPos.x = reboundPos.x;
                    this.cameraEndPosition.x = reboundPos.x;
                }
                if(reboundPos.y != newPos.y)
                {
                    newPos.y = reboundPos.y;
                    this.cameraEndPosition.y = reboundPos.y;
                }
                Camera.main.transform.position = newPos;

                // magnitude was measured before this frame's step, so travel stops once the camera
                // begins a frame within 0.05 of the target.
                if (magnitude < 0.05f)
                {
                    this.TravelingCamera = false;
                }
            }

            // isEnd makes the ending run once, even though the animator stays in the last state.
            if (animator.GetCurrentAnimatorStateInfo(0).IsName(AnimatorLastState) && !isEnd)
            {
                if (isCutscene)
                {
                    blockunblockGame(false);
                    gdm.UpdateCutScene(this.cutsceneName);
                }
                if (enigmaEnd != null)
                {
                    enigmaEnd.activTrigg();
                }
                if (messageEnd != string.Empty)
                {
                    GetComponent<MessageBoxComponent>().Display(string.Empty, messageEnd);
                }
                isEnd = true;
            }

        }

        
    }
}
