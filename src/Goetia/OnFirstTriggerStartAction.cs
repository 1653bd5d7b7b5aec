/*
 * Waits for the EnigmaComponent on this object to report a first-time trigger, then after delay
 * seconds calls action.doIt once and disables itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Goetia
{
	public class OnFirstTriggerStartAction : MonoBehaviour
	{
		public float delay = 1f;
		public ActionComponent action;

		private EnigmaComponent enigma;
		private bool triggered;

		private void Start()
		{
			enigma = GetComponent<EnigmaComponent>();
			triggered = false;
		}

		private void Update()
		{
			if (enigma.trigger && enigma.firstActivation && !triggered)
			{
				// Set before the wait, so Update, which still runs during the delay, starts no
				// second coroutine.
				triggered = true;
				StartCoroutine(StartAction());
			}
		}

		private IEnumerator StartAction()
		{
			yield return new WaitForSeconds(delay);
			action.doIt();
			enabled = false;
		}
	}
}
