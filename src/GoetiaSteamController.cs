/*
 * Keeps this object alive across scene loads and renames it SteamController at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoetiaSteamController : MonoBehaviour {

	public static GoetiaSteamController Instance;

	// Use this for initialization
	void Start () {
		DontDestroyOnLoad(this.gameObject);
		this.gameObject.name = "SteamController";
	}
}
