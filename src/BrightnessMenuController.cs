/*
 * Drives the brightness from a menu scrollbar. Start loads the saved value into the Light and,
 * divided by brightMax, into the scrollbar. Update writes each new scrollbar value, times
 * brightMax, to the Light and to PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;

public class BrightnessMenuController : BrightnessController
{
	public Scrollbar scroll;
    float lastValue;

    private float brightnessLevel;   // The current brightness setting

    void Start()
    {
	    brightnessLevel = PlayerPrefs.GetFloat("brightness");

	    Light light = GetComponent<Light>();
	    light.intensity = brightnessLevel;
        
	    scroll.value = brightnessLevel / brightMax;
	    lastValue = scroll.value; 
    }

	void Update()
    {
		// Comparing with lastValue limits PlayerPrefs writes to frames where the slider actually
		// moved.
		if (lastValue != scroll.value)
        {
			brightnessLevel = scroll.value;
			Light light = GetComponent<Light>();
			light.intensity = brightnessLevel * brightMax;    // Importantly, only update when the slider is changing
			PlayerPrefs.SetFloat("brightness", brightnessLevel*brightMax);
			lastValue = scroll.value;
		}
	}
	
	public void updateBright()
	{
		PlayerPrefs.SetFloat("brightness", brightnessLevel*brightMax);
	}
}
