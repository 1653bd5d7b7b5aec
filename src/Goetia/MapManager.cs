/*
 * Colours one map's room sprites from saved progress. A room is activated when its sprite name
 * appears inside any recorded room string. The current level's room pulses, and other non-portal
 * rooms take the inactive colour. wasAlreadyVisited applies the same name matching, which lets
 * MapInstantiator skip maps with no visited room. Destroying the map clears the map-on and
 * scrolling-disabled flags on the singleton.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Goetia
{
	public class MapManager : MonoBehaviour {
		
		public string title;
		public SpriteRenderer[] rooms;
		public Color activeRoomColor;
		public Color inactiveRoomColor;

		protected GameDataManager gdm;

		void Start() {
			gdm = GameSingleton.Instance.GameDataManager;

			for (int i = 0; i < rooms.Length; i++) {
				for (int j = 0; j < gdm.rooms.Count; j++) {
					// This is a substring test, so a sprite named "B2" matches any recorded entry
					// that contains "B2"; the first match is enough.
					if (gdm.rooms [j].Contains (rooms [i].name)) {
						rooms [i].gameObject.SetActive (true);
						break;
					}
				}

				//Pas les portaux
				if (!rooms [i].GetComponent<PortalComponent> ()) {
					
					if (GameSingleton.Instance.CurrentLevelName.Contains (rooms [i].name)) {
						StartCoroutine (glow (rooms [i], activeRoomColor, inactiveRoomColor));
					} 
					else 
						rooms [i].color = inactiveRoomColor;
				} else {
					// A portal sprite keeps its own colour. Only the current-level portal pulses,
					// between that colour at full alpha and its original colour.
					if (GameSingleton.Instance.CurrentLevelName.Contains (rooms [i].name)) {
						Color color = rooms [i].color;
						color.a = 1.0f;
						StartCoroutine (glow (rooms [i], color, rooms [i].color));
					}
				}
			}
		}

		/// <summary>
		/// Runs until the object is destroyed. timer rises by deltaTime, so each half pulse lasts
		/// about one second before the direction flips. Lerp clamps any overshoot above 1.
		/// </summary>
		IEnumerator glow(SpriteRenderer room, Color active, Color inactive) {
			float timer = 0.0f;
			bool glowUp = true;

			while(true) {
				if(glowUp)
					room.color = Color.Lerp(inactive, active, timer);
				else
					room.color = Color.Lerp(active, inactive, timer);

				if(timer >= 1.0f) {
					timer = 0.0f;
					glowUp = !glowUp; 
				}

				timer += Time.deltaTime;
				yield return null;
			}
		}

		virtual public bool wasAlreadyVisited() {
			// Reads the data manager again because this can be called before Start has assigned
			// gdm.
			gdm = GameSingleton.Instance.GameDataManager;
			for (int i = 0; i < rooms.Length; i++) {
				for (int j = 0; j < gdm.rooms.Count; j++) {
					if (gdm.rooms [j].Contains (rooms [i].name)) {
						return true;
					}
				}
			}
			return false;
		}

		void OnDestroy() {
        	StopCoroutine("glow");
        	// Ending the map view releases the flags on the singleton.
        	GameSingleton.Instance.isMapOn = false; 
        	GameSingleton.Instance.disableScrolling = false; 
    	}

	}
}
