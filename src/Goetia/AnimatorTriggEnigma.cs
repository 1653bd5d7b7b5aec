/*
 * Forwards a call to activTrigg on the assigned EnigmaComponent.
 */
using UnityEngine;
namespace Goetia{
	public class AnimatorTriggEnigma : MonoBehaviour {
		public EnigmaComponent enigmaToTrigg;

		public void triggEnigma(){
			enigmaToTrigg.activTrigg ();
		}
	}

}
