/*
 * On possession, skips the base possession and instead optionally fires this object's enigma
 * trigger, then spawns the prefab Prefabs/graphic/stuff/objToInstantiate at objPosition with a
 * kinematic Rigidbody2D and runs possession on the spawned object.
 */
using UnityEngine;

namespace Goetia {
	public class PosesCreateObjComponent : PosessibleComponent {
		
		public string objToInstantiate;
		public Vector3 objPosition;
		public bool noEnigma=true;
		
		public override void RunPosses () {
			if (!possesBlocked) {
				// When a possessor is already set and holds this object, running possession again
				// releases it instead.
				if (null != possessor) {
					if (possessor.Possessed == this) {
						possessor.Unpossess ();}}
				
				else {
					var e = gameObject.GetComponent<EnigmaComponent>();
					if(!noEnigma && e != null && e.verifTrigg()){
						e.activTrigg ();}

					var p = GameObject.FindGameObjectWithTag ("Player");
					if (null != p) {
						
						var newobj = (GameObject) Instantiate(Resources.Load("Prefabs/graphic/stuff/"+ objToInstantiate));
						newobj.transform.position = objPosition;
						newobj.transform.GetComponent<Rigidbody2D> ().isKinematic = true;
						newobj.GetComponent<PosessibleComponent> ().RunPosses ();
					}
				}
			}
		}
	}
}
