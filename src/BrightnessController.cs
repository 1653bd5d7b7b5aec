/*
 * Sets the attached Light's intensity at startup to the saved brightness, 0 if never stored.
 */
using UnityEngine;

public class BrightnessController : MonoBehaviour
{
    public static float brightMin;
    public static float brightMax = 1.0f;

    void Start()
    {

        float bright = PlayerPrefs.GetFloat("brightness");
        Light light = GetComponent<Light>();
        light.intensity = bright;
    }
}
