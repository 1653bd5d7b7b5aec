/*
 * Sets this object's local position to InitPosition on Start in two cases: the game has no start
 * point and isCameraInitPosition is set, or the start point's name contains any fromLevels entry
 * as a substring.
 */
using UnityEngine;

namespace Goetia
{
	public class ChangeTransformObjectFromLocation : MonoBehaviour
	{
		public Vector3 InitPosition;
		public string[] fromLevels;
		public bool isCameraInitPosition = false;

		void Start () {
			if (GameSingleton.Instance.StartPoint == null && isCameraInitPosition) {
				this.transform.localPosition = InitPosition;
			} else if (GameSingleton.Instance.StartPoint != null) {
				foreach (string lvl in fromLevels)
				{
					if (GameSingleton.Instance.StartPoint.name.Contains (lvl)) {
						this.transform.localPosition = InitPosition;
					}
				}
			}
		}
	}
}
