/*
 * At start, sets the linked mouse component's disableMarker when the enigma is not yet recorded;
 * this code never clears the flag.
 */
using UnityEngine;

namespace Goetia
{
	public class DisableMarkerIfEnigmaAbsent : MonoBehaviour {

		public string enigma;

		public MouseComponent mouseComponent;

		// Use this for initialization
		void Start () {
			GameDataManager gdm = GameSingleton.Instance.GameDataManager;

			if(!gdm.Enigmas.Contains(enigma))
				mouseComponent.disableMarker = true;
		}
	}
}
