/*
 * Each frame this object's EnigmaComponent reports firstActivation, calls UpdateEnigma on the
 * GameDataManager for every name in enigmas. Start fetches the manager through the LevelHelper
 * object's GameSingleton; subclasses reuse manager and enigma.
 */
using UnityEngine;

namespace Goetia
{
	public class activeEnigmasFirstTriggerComponent : MonoBehaviour
	{
		public string[] enigmas;

		protected GameDataManager manager;
		protected EnigmaComponent enigma;

		// Use this for initialization
		public virtual void Start ()
		{
			GameObject helper = GameObject.Find ("LevelHelper");
			GameSingleton gameHelper = helper.GetComponent<GameSingleton> ();
			enigma = GetComponent<EnigmaComponent> ();
			if (gameHelper != null) {
				manager = gameHelper.GameDataManager;
			}
		}
	
		// Update is called once per frame
		void Update ()
		{
			if (enigma.firstActivation) {
				foreach (string n in enigmas) {
					manager.UpdateEnigma (n);
				}
			}
		}
	}
}
