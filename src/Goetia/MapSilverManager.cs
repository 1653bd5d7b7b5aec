/*
 * A map variant for levels whose names start with "05": only recorded rooms with that prefix count
 * as visited. Any recorded "05" entry containing "_C3" activates rooms[3] whatever its name, so
 * the array needs at least four entries. The current level's room is set to full alpha instead of
 * pulsing. Start sets the title label itself.
 */
using UnityEngine;

namespace Goetia
{
	public class MapSilverManager : MapManager {
	
		void Start() {
			gdm = GameSingleton.Instance.GameDataManager;

			GameObject.Find("mapTitle").GetComponent<UnityEngine.UI.Text>().text = title;

			for (int i = 0; i < rooms.Length; i++) {
				for (int j = 0; j < gdm.rooms.Count; j++) {
					// Unlike the base class, this loop does not break, so every recorded room is
					// checked against each sprite.
					if (gdm.rooms [j].StartsWith ("05") && gdm.rooms [j].Contains (rooms [i].name) && !gdm.rooms[j].Contains("_C3")) {
						rooms [i].gameObject.SetActive (true);
					}
					else if (gdm.rooms [j].StartsWith ("05") && gdm.rooms [j].Contains ("_C3")) {
						rooms [3].gameObject.SetActive (true);
					}
				}

				if (GameSingleton.Instance.CurrentLevelName.StartsWith("05") && GameSingleton.Instance.CurrentLevelName.Contains (rooms [i].name)) {
					if (rooms [i].name != "_C3" || rooms[i].name == "_C3") {
					Color color = rooms [i].color;
					color.a = 1.0f;
					rooms [i].color = color;
					}
				}
			}
		}

		override public bool wasAlreadyVisited() {
			gdm = GameSingleton.Instance.GameDataManager;
			for (int i = 0; i < rooms.Length; i++) {
				for (int j = 0; j < gdm.rooms.Count; j++) {
					// Same matching as the base version, limited to recorded rooms whose name
					// starts with "05".
					if (gdm.rooms [j].StartsWith ("05") && gdm.rooms [j].Contains (rooms [i].name)) {
						return true;
					}
				}
			}
			return false;
		}
	}
}
