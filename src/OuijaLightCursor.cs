/*
 * Animates a light spot. playAnimation moves the spot to a target, keeping its own z, and sets the
 * spot angle. AnimLight raises intensity from 0 to 6 at 6 per second (about 1 s), then lowers it
 * at 7 per second (about 0.86 s) and clears isPlaying. OuiJaDetectLetter uses isPlaying to find
 * idle cursors.
 */
using UnityEngine;
using System.Collections; 

public class OuijaLightCursor : MonoBehaviour
{
    public Light lightCursor;

    public bool isPlaying;

    public void reset()
    {
        this.isPlaying = false;
        this.lightCursor.intensity = 0;
    }

    public void playAnimation(Vector3 position, float scale)
    {
        position.z = transform.position.z;
        transform.position = position;
        this.isPlaying = true;
        this.lightCursor.spotAngle = scale;
        StartCoroutine("AnimLight");
    }

    private IEnumerator AnimLight()
    {
        lightCursor.intensity = 0;
        while(lightCursor.intensity < 6)
        {
            this.lightCursor.intensity += Time.deltaTime * 6;
            yield return null;
        }
        while (lightCursor.intensity > 0)
        {
            this.lightCursor.intensity -= Time.deltaTime * 7;
            yield return null;
        }
        // The last decrement can take intensity below 0, so it is set back to exactly 0.
        this.lightCursor.intensity = 0;
        this.isPlaying = false;
        yield return null;
    }
}
