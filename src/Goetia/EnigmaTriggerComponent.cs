/*
 * Public entry points that fire or reset up to two enigmas found by name at Start. Trigger and
 * TriggerSecond go through activTrigg, so prerequisites still apply, and they do nothing if the
 * object was not found. Untrigger only deletes the first name from saved data and leaves the scene
 * component's trigger flag unchanged.
 */
using UnityEngine;

namespace Goetia
{
	public class EnigmaTriggerComponent : MonoBehaviour
	{

		public string enigmaID;
		public string secondEnigmaID;

		private EnigmaComponent enigma;
		private EnigmaComponent enigmaSecond;

		void Start ()
		{

			GameObject enigmaObj = GameObject.Find (enigmaID);
			if (enigmaObj != null) {
				enigma = enigmaObj.GetComponent<EnigmaComponent> ();
			}

			GameObject secondEnigmaObj = GameObject.Find (secondEnigmaID);
			if (secondEnigmaObj != null) {
				enigmaSecond = secondEnigmaObj.GetComponent<EnigmaComponent> ();
			}
		}

		public void Trigger ()
		{
			if (enigma != null)
				enigma.activTrigg ();
		}

		public void UntriggerFirstTriggerSecond ()
		{
			// Deleting first means the second enigma's prerequisite check already sees the first
			// as absent.
			Untrigger ();
			TriggerSecond ();
		}

		public void TriggerSecond ()
		{
			if (enigmaSecond != null)
				enigmaSecond.activTrigg ();
		}

		public void Untrigger ()
		{
			GameSingleton instance = GameSingleton.Instance;
			GameDataManager manager = null;
			if (instance != null) {
				manager = instance.GameDataManager;

				if (manager != null) {
					manager.DeleteEnigma (enigmaID);
				}
			}
		}

	}

}
