using UnityEngine;

namespace Goetia
{
	public class activeEnigmasFirstTriggerWithPrerecComponent : activeEnigmasFirstTriggerComponent
	{

		public string[] enigmasPrerec;

		// Use this for initialization
		public override void Start ()
		{
			base.Start ();
		}
	
		// Update is called once per frame
		void Update ()
		{
			if (enigma.firstActivation) {
				// enigmasPrerec is indexed alongside enigmas and needs at least as many entries.
				// enigmas[i] updates only once enigmasPrerec[i] is recorded.
				for (int i = 0; i < enigmas.Length; i++) {
					if (manager.Enigmas.Contains (enigmasPrerec [i])) {
						manager.UpdateEnigma (enigmas [i]);
					}
				}
			}
		}
	}
}
