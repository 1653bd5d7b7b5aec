/*
 * Sets the cloth's random acceleration every frame from the enigmas already solved. The k-th
 * solved enigma in list order picks accelerations[k-1], and the last match wins: if A and C of A,
 * B, C are solved, accelerations[1] is applied.
 */
using UnityEngine;

namespace Goetia
{
	public class ClothAccelerationManager : MonoBehaviour {

		public Vector3[] accelerations;
		public string[] enigmas;

		public GameDataManager gdm;

		private Cloth cloth;

		// Use this for initialization
		void Start () {
			gdm = GameObject.Find("LevelHelper").GetComponent<GameSingleton>().GameDataManager;
			cloth = GetComponent<Cloth>();
		}

		// Update is called once per frame
		void Update () {
			int i = 0;
			foreach(string enigma in enigmas) {
				if(gdm.Enigmas.Contains(enigma)) {
					cloth.randomAcceleration = accelerations[i];
					i ++;
				}
			}
		}
	}
}
