/*
 * Each frame, copies the on or off state of triggerFuse onto this object's EnigmaComponent. This
 * only happens when the generator enigma was already solved at Start, and that check is never
 * repeated.
 */
using UnityEngine;

namespace Goetia
{
    public class ActiveEnigmaFuse : MonoBehaviour
    {
		public EnigmaComponent triggerFuse;
		public string enigmaGenerator;
		private bool generatorOn;
		private EnigmaComponent ours;
	
		// Use this for initialization
		void Start () {

			this.generatorOn = GameSingleton.Instance.GameDataManager.Enigmas.Contains (this.enigmaGenerator);
			this.ours = GetComponent<EnigmaComponent> ();
		}
		
		// Update is called once per frame
		void Update () {
			if (this.generatorOn) {
				if (this.triggerFuse.trigger && !this.ours.trigger) {
					this.ours.activTrigg ();
				} else if (!this.triggerFuse.trigger && this.ours.trigger) {
					// Switching off clears both flags, turns the collider back on so the enigma
					// can be triggered again, and removes the enigma from saved data.
					this.ours.trigger = false;
					this.ours.firstActivation = false;
					this.ours.GetComponent<Collider2D> ().enabled = true;
					GameSingleton.Instance.GameDataManager.DeleteEnigma (this.ours.name);
				}
			}
		}
    }
}
