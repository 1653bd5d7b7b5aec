/*
 * Ouija mini game built on MiniGameComponent. validateEnigma or validateEaster records which
 * outcome was reached and quits, and when the base fade-out ends, the matching EnigmaComponent is
 * triggered.
 */
using UnityEngine;

namespace Goetia
{
	public class miniGameOuiJa : MiniGameComponent {
        /// <summary>
        /// GameObject tag to trigger when enigma is solved
        /// </summary>
        public string enigmaToTrigger;

        /// <summary>
        /// GameObject tag to trigger when easter is solved
        /// </summary>
        public string easterToTrigger;
        
        private bool EnigmaOk;
        private bool EasterOk;

        public override void Start() {
			base.Start();
		}

		public override void Update() {
			base.Update();
		}

		protected override void FadeOutFinished ()
		{
			base.FadeOutFinished ();

            // Targets are looked up by GameObject name. If both flags are set, the enigma wins and
            // the easter egg is not triggered.
            if(EnigmaOk)
                GameObject.Find(enigmaToTrigger).GetComponent<EnigmaComponent>().activTrigg();
            else if(EasterOk)
                GameObject.Find(easterToTrigger).GetComponent<EnigmaComponent>().activTrigg();
                
        }

        public void validateEnigma(){

            enableDisable(1);

            EnigmaOk = true;

            quit();
        }

        public void validateEaster(){

            enableDisable(1);
            
            EasterOk = true;

            quit();
        }
		
	}

}
