/*
 * On Awake, unless the operating system string names Windows 7, Vista or XP, adds a
 * VignetteAndChromaticAberration effect to this object and copies into it the field values of the
 * same component on prefabComponent, using reflection.
 */
using UnityEngine;
using System.Reflection;

public class ActiveChromaticAberation : MonoBehaviour
{
	public GameObject prefabComponent;

	void Awake ()
	{
		if (!SystemInfo.operatingSystem.Contains("Windows 7") && !SystemInfo.operatingSystem.Contains("Windows Vista") && !SystemInfo.operatingSystem.Contains("Windows XP") ) {
			UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration comp = gameObject.AddComponent <UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration> ();
			UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration other = prefabComponent.GetComponent <UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration> ();
			System.Type type = prefabComponent.GetComponent <UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration> ().GetType ();
			// GetFields with no binding flags returns only public fields, so only the prefab
			// component's public settings are copied.
			FieldInfo[] finfos = type.GetFields ();
			foreach (FieldInfo finfo in finfos) {
				finfo.SetValue (comp, finfo.GetValue (other));
			}
		}
	}
}
