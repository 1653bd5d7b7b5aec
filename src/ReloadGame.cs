/*
 * Destroys every active GameObject except those named reload, Main Camera, _Localization,
 * SteamManager or SteamController, including ones kept across loads, then loads the Menu scene.
 */
using UnityEngine;

public class ReloadGame : MonoBehaviour {

	// Use this for initialization
	void Start () {
    Object[] objects = Object.FindObjectsOfType(typeof(GameObject));

    foreach (Object o in objects) {
      if (o.name != "reload" && o.name != "Main Camera" && o.name != "_Localization" && o.name != "SteamManager" && o.name != "SteamController") {
        Destroy(o);
      }
    }

    Application.LoadLevel("Menu");
	}
}
