/*
 * Holds project-wide settings as a ScriptableObject reached through the lazily built Instance. On
 * first access it loads the asset from Resources, and it falls back to a fresh in-memory object
 * when none is found.
 */
using UnityEngine;
using System.IO;

[System.Serializable]
public class GlobalSettings : ScriptableObject {
	private const string SettingsAssetName = "GlobalSettings";
	private const string SettingsAssetPath = "";
	private const string SettingsAssetExtension = ".asset";

	private static GlobalSettings instance;

	public static GlobalSettings Instance {
		get {
			if (instance == null) {
				// Path.Combine with the empty path yields just "GlobalSettings", so the asset must
				// sit at the root of a Resources folder.
				instance = Resources.Load(Path.Combine(SettingsAssetPath, SettingsAssetName)) as GlobalSettings;

				if (instance == null) {
					Debug.Log("Creating new GlobalSettings");
					instance = ScriptableObject.CreateInstance<GlobalSettings>();
				}
			}
			return instance;
		}
	}

	[SerializeField]
	public LayerMask glowOnTopRaycastLayerMask; 
	public float glowOnTopDelay;
	public Sprite abigailTextBox;
	public Sprite malphasTextBox;
	public Sprite haborymTextBox;
	public Sprite elriasTextBox;
	public bool forceAspectRatio;

	
	private void DefaultInit() {
		glowOnTopDelay = 0.5f;
		forceAspectRatio = false;
	}
}
