/*
 * Makes the child lights flicker while the object tagged "Player" is within a flat XY distance,
 * then restores them. Start caches every child Light with its starting intensity and draws random
 * values for the flicker interval and for how long flickering may last. Each frame Update measures
 * the distance. When the player is close, it switches all lights between zero and their saved
 * intensity each time the interval runs out, until the flicker time is used up. When the player is
 * far, it restores the lights and draws a new flicker time, so the next approach flickers again.
 */
using UnityEngine;

public class ElectricLightComponent : MonoBehaviour
{
    public float blinkDuration;
    /// <summary>
    /// Compared with the distance on the X and Y axes only, in world units.
    /// </summary>
    public float distanceInteractGhost;
    public float maxTimerBlink;

    //If light is off
    bool noLight;

    //Lights children
    Light[] lights;

    /// <summary>
    /// Seconds since the last on/off switch. It also grows while the player is far, so the first
    /// switch usually happens on the first close frame.
    /// </summary>
    float timer;

    //Duration of blink
    float actualBlinkDuration;

    //Percent to add/retreat blinkDuration
    int percentMin, percentMax;

    //If timerBlink is higher than maxTimerBlink, stop blinking
    float timerBlink;

    //Time before stop blinking
    float actualTimerBlink;

    float[] normalIntensities;

    GameObject ghost;

    void Start()
    {
        lights = GetComponentsInChildren<Light>();
        percentMin = UnityEngine.Random.Range(0, 50);
        percentMax = UnityEngine.Random.Range(0, 100);
        // Random.Range with ints excludes the maximum, so the result lies between 0.51 and 1.99
        // times blinkDuration; e.g. 1 - 0.20 + 0.60 = 1.4 for blinkDuration 1, percentMin 20,
        // percentMax 60.
        actualBlinkDuration = blinkDuration - ((percentMin * blinkDuration) / 100) + ((percentMax * blinkDuration) / 100);

        percentMin = UnityEngine.Random.Range(0, 50);
        percentMax = UnityEngine.Random.Range(0, 100);
        // Same spread for the total flicker time: between 0.51 and 1.99 times maxTimerBlink.
        actualTimerBlink = maxTimerBlink - ((percentMin * maxTimerBlink) / 100) + ((percentMax * maxTimerBlink) / 100);

        timer = 0;
        timerBlink = 0;

        //Init normal Intensities
        normalIntensities = new float[lights.Length];
        for (int i = 0; i < normalIntensities.Length; i++)
        {
            // normalIntensities shares indices with lights, so any zeroed light can be restored to
            // its own value.
            normalIntensities[i] = lights[i].intensity;
        }
        // A Player-tagged object must exist when Start runs; Update dereferences it every frame.
        ghost = GameObject.FindGameObjectWithTag("Player");
    }

    void Update()
    {
        timer += Time.deltaTime;

        float ghostX = ghost.transform.position.x;
        float ghostY = ghost.transform.position.y;

        float currentX = gameObject.transform.position.x;
        float currentY = gameObject.transform.position.y;

        float distance = Mathf.Sqrt(Mathf.Pow(ghostX - currentX, 2) + Mathf.Pow(ghostY - currentY, 2));

        //If ghost is close to this object
        if (distance < distanceInteractGhost)
        {
            //begin blinking
            if (timerBlink < actualTimerBlink)
            {
                timerBlink += Time.deltaTime;

                // Once flickering has started, each interval is drawn again after every switch.
                if (timer > actualBlinkDuration)
                {
                    //Add/retreat blinkDuration
                    percentMin = UnityEngine.Random.Range(0, 75);
                    // Wider spread while flickering: percentMin 0–74 and percentMax 0–149 give
                    // 0.26 to 2.49 times blinkDuration.
                    percentMax = UnityEngine.Random.Range(0, 150);
                    actualBlinkDuration = blinkDuration - ((percentMin * blinkDuration) / 100) + ((percentMax * blinkDuration) / 100);

                    timer = 0;
                    //check if light is alreay off
                    if (noLight)
                    {
                        for (int i = 0; i < lights.Length; i++)
                        {
                            lights[i].intensity = normalIntensities[i];
                        }
                        noLight = false;
                    }
                    else
                    {
                        for (int i = 0; i < lights.Length; i++)
                        {
                            lights[i].intensity = 0;
                        }
                        noLight = true;
                    }

                }
            }
            else
            {
                //Return to normal intensity
                if (noLight)
                {
                    for (int i = 0; i < lights.Length; i++)
                    {
                        lights[i].intensity = normalIntensities[i];
                    }
                    noLight = false;
                }
            }

        }
        else
        {
            //Return to normal intensity
            if (noLight)
            {
                for (int i = 0; i < lights.Length; i++)
                {
                    lights[i].intensity = normalIntensities[i];
                }
                noLight = false;
            }

            // Leaving the range resets the used flicker time and draws a new limit.
            timerBlink = 0;
            percentMin = UnityEngine.Random.Range(0, 50);
            percentMax = UnityEngine.Random.Range(0, 100);
            actualTimerBlink = maxTimerBlink - ((percentMin * maxTimerBlink) / 100) + ((percentMax * maxTimerBlink) / 100);
        }

    }

}
