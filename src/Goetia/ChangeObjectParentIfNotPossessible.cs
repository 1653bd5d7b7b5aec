/*
 * Once, one second after Start, reparents this object under the GameObject named parent if its
 * GoetiaComponent is not possessible and that object exists.
 */
using UnityEngine;
using System.Collections;

namespace Goetia
{
	public class ChangeObjectParentIfNotPossessible : MonoBehaviour {
		
		public string parent;
		
		// Use this for initialization
		void Start () {
			// The coroutine is started by its name string, so renaming checkPossess requires
			// changing this string too.
			StartCoroutine ("checkPossess");
		}
		
		IEnumerator checkPossess () {
			yield return new WaitForSeconds (1f);
			if (!GetComponent<GoetiaComponent> ().isPossessible) {
				GameObject parentObject = GameObject.Find (parent);
				
				if (parentObject != null) {
					transform.parent = parentObject.transform;
				}
			}
			
			yield return null;
		}
	}
}
