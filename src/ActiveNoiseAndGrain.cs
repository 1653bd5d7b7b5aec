/*
 * On systems whose OS string names none of Windows 7, Vista or XP, adds a NoiseAndGrain effect at
 * startup and configures it from the NoiseAndGrain on prefabComponent, which serves as the
 * settings template.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using System.Reflection;

public class ActiveNoiseAndGrain : MonoBehaviour
{
    public GameObject prefabComponent;

    // Use this for initialization
    void Start()
    {
        //Windows version seen.
        if (!SystemInfo.operatingSystem.Contains("Windows 7") && !SystemInfo.operatingSystem.Contains("Windows Vista")
            && !SystemInfo.operatingSystem.Contains("Windows XP"))
        {
            NoiseAndGrain c = gameObject.AddComponent(typeof(NoiseAndGrain)) as NoiseAndGrain;
            NoiseAndGrain prefab = prefabComponent.GetComponent<NoiseAndGrain>();
            System.Type type = prefabComponent.GetComponent(typeof(NoiseAndGrain)).GetType();
            // Only fields returned by GetFields are copied, so private settings keep the new
            // component's defaults.
            FieldInfo[] fields = type.GetFields();
            foreach (FieldInfo f in fields)
            {
                f.SetValue(c, f.GetValue(prefab));
            }
        }
    }
}
