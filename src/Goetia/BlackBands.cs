/*
 * Frames each loaded scene with two side bands that persist across scene loads. After a load, they
 * are placed just outside the scene's "bottomLeft" and "topRight" markers, or parked at height 50
 * when either marker is missing. While placed, Update keeps their height level with the main
 * camera.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Goetia
{
	public class BlackBands : MonoBehaviour {

		public GameObject leftBand;
		public GameObject rightBand;

		private float leftWidth;
		private float rightWidth;
		private bool follow;

		// Use this for initialization
		void Awake () {
			// Persisting this object lets OnLevelWasLoaded re-place the bands in each later scene.
			DontDestroyOnLoad (gameObject);
		}

		void Start (){
			leftWidth = leftBand.GetComponent<SpriteRenderer> ().bounds.size.x;
			rightWidth = rightBand.GetComponent<SpriteRenderer> ().bounds.size.x;
		}

		void OnLevelWasLoaded(int id){
			GameObject botLeft = GameObject.Find("bottomLeft");
			GameObject topRight = GameObject.Find("topRight");

			if (botLeft == null || topRight == null){
				leftBand.transform.position = new Vector3 (0, 50, 0);
				rightBand.transform.position = new Vector3 (0, 50, 0);
				follow = false;
			} else {
				float leftPos = botLeft.transform.position.x;
				float rightPos = topRight.transform.position.x;
				// Half the measured width shifts each band outward, so a centered sprite's inner
				// edge meets its marker's x.
				leftBand.transform.position = new Vector3 (leftPos - leftWidth / 2, 0, 0);	
				rightBand.transform.position = new Vector3 (rightPos + rightWidth / 2, 0, 0);	
				follow = true;
			}
		}
		
		// Update is called once per frame
		void Update () {
			// Only y changes here; x keeps the marker-based value set at load.
			if (follow) {
				float camY = Camera.main.transform.position.y;
				Vector3 leftPos = leftBand.transform.position;
				Vector3 rightPos = rightBand.transform.position;

				leftPos.y = camY;
				rightPos.y = camY;

				leftBand.transform.position = leftPos;
				rightBand.transform.position = rightPos;
			}
		}

		public void changeParent(){
			transform.SetParent (null);
		}
	}
}
