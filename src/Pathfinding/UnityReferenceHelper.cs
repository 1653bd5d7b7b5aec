using UnityEngine;

namespace Pathfinding {
	/// <summary>Debugging class. Used to identify the Unity Editor instance of scripts</summary>
	[ExecuteInEditMode]
	public class UnityReferenceHelper : MonoBehaviour {
		/// <summary>
		/// Serialized so the guid survives saving and reloading.
		/// </summary>
		[HideInInspector]
		[SerializeField]
		string guid;

		public string GetGUID () {
			return guid;
		}

		public void Awake () {
			// Reset also runs on load, so a guid is checked or created at each Awake.
			Reset ();
		}

		public void Reset () {
			if (string.IsNullOrEmpty(guid)) {
				//Get a new GUID
				guid = Pathfinding.Util.Guid.NewGuid().ToString();
				Debug.Log ("Created new GUID - " + guid);
			} else {
				//Search the scene for any other helpers which might have the same guid (happens when duplicating a graph for example)
				UnityReferenceHelper[] scripts = FindObjectsOfType(typeof(UnityReferenceHelper)) as UnityReferenceHelper[];

				foreach (UnityReferenceHelper helper in scripts) {
					// Only this helper gets a new guid; the matching helper keeps its own.
					if (helper != this && guid == helper.guid) {
						guid = Pathfinding.Util.Guid.NewGuid().ToString();
						Debug.Log ("Created new GUID - " + guid);
						//Break as there can only be one other guid match
						break;
					}
				}
			}
		}
	}

}
