/*
 * Drives this object's Animator open and close bools from the MouseComponent menu state, and plays
 * open or close sounds loaded from Resources under sounds/.
 */
using UnityEngine;

namespace Goetia
{
	public class OpenStuffLookComponent : MonoBehaviour {

		Animator anim;
		MouseComponent mouseClick;
		MessageBoxComponent messBox;
		public string openSoundPath;
		public string closeSoundPath;

		void Start () {
			mouseClick = gameObject.GetComponent<MouseComponent> ();
			messBox = gameObject.GetComponent<MessageBoxComponent> ();
			anim = gameObject.GetComponent<Animator> ();
		}
		
		void Update () {
			if (mouseClick.MenuOpen) {
				anim.SetBool ("open", true);
				anim.SetBool ("close", false);
			} else if (!mouseClick.MenuOpen && !messBox.BoxOn) {
				anim.SetBool ("open", false);
				anim.SetBool ("close", true);
			}
		}

		public void playOpenSound(){
			GetComponent<AudioSource> ().clip = (AudioClip)Resources.Load("sounds/"+openSoundPath, typeof(AudioClip));
			GetComponent<AudioSource> ().Play ();
		}

		public void playCloseSound(){
			GetComponent<AudioSource> ().clip = (AudioClip)Resources.Load("sounds/"+closeSoundPath, typeof(AudioClip));
			GetComponent<AudioSource> ().Play ();
		}

	}
}
