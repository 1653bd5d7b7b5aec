/*
 * Runs a possession sequence that ends an enigma. Start destroys this object if the object tagged
 * "Enigma" whose name contains enigmaName is already triggered. While possessed, Update hides the
 * action bar, mutes the possessor and shows idMess once, and after the message box closes plays
 * the possession sound and sets the animator bool when the possessor is within 0.5 units
 * horizontally. showDescPower opens a tutorial box, and once it closes FinAnim grants ghostie's
 * flag, releases the possessor, triggers the enigma, unlocks achievementUnlocked and starts
 * FinishAnim, which fades out and destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Goetia
{
    public class PosessiblePowerComponent : PosessibleComponent
    {
        public string triggerName;
        public string enigmaName;
        public string idMessDescriptionPouvoir;
        private EnigmaComponent enigma;
        private bool boxOn = false;
        private MessageBoxComponent messageBox;
        /// <summary>
        /// boxOnPower follows the box opened by showDescPower, and isEndingText, set by the same
        /// call, makes Update watch for that box to close.
        /// </summary>
        private bool boxOnPower = false;
        private bool isEndingText = false;
        public Achievement achievementUnlocked;
        private bool showMessageOnce = true;

        public override void Start()
        {
            base.Start();
            this.gameSingleton = GameObject.Find("LevelHelper").GetComponent<GameSingleton>();
            GameObject[] enigmas = GameObject.FindGameObjectsWithTag("Enigma");
            this.messageBox = this.gameObject.GetComponent<MessageBoxComponent>();

            foreach (GameObject e in enigmas)
            {
                if (e.name.Contains(enigmaName))
                {
                    enigma = e.GetComponent<EnigmaComponent>();
                    // When several names match, enigma ends as the last one, and any triggered
                    // match queues destruction; the loop still finishes because Destroy takes
                    // effect at the end of the frame.
                    if (enigma.trigger)
                        Object.Destroy(this.gameObject);
                }
            }
        }

        public override void Update()
        {
            // FinAnim clears possessor, so after the ending this return stops all further work and
            // FinAnim runs only once.
            if (this.possessor == null)
            {
                return;
            }
  
            //we hide hud action bar
            GameObject hudActionBar = GameObject.FindGameObjectWithTag("ActionBar");
            if (hudActionBar != null) Object.Destroy(hudActionBar);
  
            // if messageBox has some text & potantial sound to play we let it play
            if (showMessageOnce)
            {
                // showMessageOnce limits muting and the message display to the first possessed
                // frame.
                this.possessor.GetComponent<CharacterSoundComponent>().Mute();
                showMessageOnce = false;
     
                if (this.idMess != string.Empty)
                {
                    this.messageBox.Display(string.Empty, idMess);
                }
            }

            //once the messagebox has been triggered for ending, we play enigma particules
            boxOn = GameObject.FindGameObjectWithTag("MessageBox") != null;
            // Checked every frame: while any object tagged MessageBox exists, the possession sound
            // and animator bool wait.
            if (!boxOn)
            {
                this.possessor.GetComponent<CharacterSoundComponent>().ForcePlayAfterMute(CharacterSoundComponent.POSSES);
                if (Mathf.Abs(this.possessor.transform.position.x - transform.position.x) < 0.5)
                    gameObject.GetComponent<Animator>().SetBool(triggerName, true);
            }
            //checking if we can destroy the object and modify save files
            if (isEndingText){
                // boxOnPower turns false on the first frame with no MessageBox object, and FinAnim
                // runs on the frame after.
                if(boxOnPower)
                    boxOnPower = GameObject.FindGameObjectWithTag("MessageBox") != null;
                else{
                    FinAnim();
                }
            }
        }

        public void FinAnim(){
            if ("01_09_remise_E01-S-" == enigmaName)
                ghostie.vision = true;
            if ("02_17_CAVERNE-VEGETALE_E01-S-" == enigmaName)
                ghostie.strongSoul = true;
            if ("03_17_CAVE_MAISON_E02-S-" == enigmaName)
                ghostie.passer = true;
            ghostie.disableWandering = false;
            ghostie.isTargetLocked = false;
            ghostie.Astar = true;

            this.possessor.Unpossess();
            this.possessor = null;
            this.enigma.activTrigg();

            
            PublishWrapperFactory.Instance.UnlockAchievement(achievementUnlocked);

            this.enableDisable(1);

            StartCoroutine(FinishAnim());
        }

        /// <summary>
        /// Waits one frame and stops the particle loop, then lerps light intensity and volume to
        /// zero as t grows by deltaTime/3, so the fade lasts about 3 seconds (about 180 frames at
        /// 60 fps) before destruction.
        /// </summary>
        private IEnumerator FinishAnim()
        {
            var ps = GetComponentInChildren<ParticleSystem>();
            var l = GetComponentInChildren<Light>();
            var audio = GetComponentInChildren<AudioSource>();
            yield return null;
            ps.loop = false;

            var iFrom = l.intensity;    var iTo = 0f;
            var vFrom = audio.volume;   var vTo = 0f;
            var t = 0f;

            while( t <= 1.0f ) {
                l.intensity = Mathf.Lerp( iFrom, iTo, t );
                audio.volume = Mathf.Lerp( vFrom, vTo, t );
                // can increase 3 to lenghten animation
                t += Time.deltaTime / 3;
                yield return null;
            }

            Object.Destroy(this.gameObject);
        }

        public void showDescPower(){
            GameObject.Find("Canvas_UI").GetComponent<DisplayTutoBox>().Display(string.Empty, this.idMessDescriptionPouvoir, new Vector3(0,0,0), "tutoPower", true, true);
            boxOnPower = true;
            isEndingText = true;
        }
    }
}
