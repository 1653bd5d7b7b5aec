/*
 * Lets an object be possessed and then, if the player's soul is not strong, throws the player back
 * out: a coroutine waits for the possess animation, releases the object and can then show the
 * idMessageSoulLess message.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Goetia {
	public class BigPosessibleComponent : PosessibleComponent {
		
		public string idMessageSoulLess;
		public string idMessageSoul;

		public bool GhostieIsStrong { get { return GameObject.FindGameObjectWithTag ("Player").GetComponent<GhostieComponent> ().strongSoul; } }
		
		public override void RunPosses() {
			
			idMess = idMessageSoul;
			possesBlocked = false;
			
			base.RunPosses ();
			
			if (!GhostieIsStrong) {
				ghostie.blockTranslate = true;
				StartCoroutine (Unpossess ());
			}
		}
		
		IEnumerator Unpossess() {
			
			movementBlocked = true;
			// Polls once per frame until both possess-animation flags are false; the release then
			// follows 0.5 s later.
			while (animPossess || finAnimPossess) {
				yield return null;
			}
			
			yield return new WaitForSeconds (0.5f);
			
			movementBlocked = false;
			RemovePossessor ();
			
			if (idMessageSoulLess != string.Empty) {
				
				while (animUnPossess || finAnimUnPossess) {
					yield return null;
				}
				
				ghostie.blockTranslate = false;
				yield return new WaitForSeconds (0.5f);
				
				var mess = GetComponent<MessageBoxComponent>();
				mess.Display (string.Empty, idMessageSoulLess);
			}
		}
	}
}
