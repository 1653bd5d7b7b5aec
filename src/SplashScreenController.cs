/*
 * Plays the opening splash. After timerStart seconds it fades each logo in, holds it for time
 * seconds, fades it out while closing the side particles, then darkens the camera background and
 * loads nextScene. Update drives the states through showLogo, ttl and index. Close runs every
 * frame once the hold has expired, handling both the fade-out and the step to the next logo.
 */
using UnityEngine;
using UnityEngine.UI;

public class SplashScreenController : MonoBehaviour 
{
    public GameObject[] logos;
    public string nextScene;
    public float time;
    private int index = 0;
    private bool showLogo = true;
    private float ttc = 0.8f;
    private float ttl;
    private float t = 0.0f;
    private bool fadeToBlack = false;

    public ParticleSplashController particleLeft;
    public ParticleSplashController particleRight;
    public float timerStart;

    // Use this for initialization
    void Start() 
    {
        ttl = time;
        particleLeft.openParticle ();
        particleRight.openParticle ();
    }

    // Update is called once per frame
    void Update() 
    {
        // t counts up only until timerStart is passed; nothing else happens before then.
        if (t > timerStart) {
            if (!fadeToBlack) 
            {
                if (index < logos.Length) 
                {
                    if (!showLogo) 
                    {
                        ttl -= Time.deltaTime;
                        if (ttl < 0.0f) 
                        {
                            Close ();
                        }
                    } 
                    else 
                    {
                        GameObject splashLogo = logos [index];
                        SpriteRenderer sp = splashLogo.GetComponent<SpriteRenderer> ();

                        Color temp = sp.color;
                        // Alpha rises by one per second, so a logo starting transparent is fully
                        // shown after one second.
                        temp.a += Time.deltaTime;
                        sp.color = temp;

                        if (temp.a >= 1.0f) 
                        {
                            ttl = time;
                            showLogo = false;
                        }
                    }
                }
            } else 
            {
                Color temp = Camera.main.backgroundColor;
                // Each channel drops by 0.5 per second, so from white the scene loads after two
                // seconds, when red reaches 0.
                temp.r -= Time.deltaTime / 2.0f;
                temp.g -= Time.deltaTime / 2.0f;
                temp.b -= Time.deltaTime / 2.0f;
                Camera.main.backgroundColor = temp;
                if (temp.r <= 0.0f) 
                {
                    GotoNextScene ();
                }
            }

        } else {
            t += Time.deltaTime;
        }
        
    }

    void Close() 
    {
        particleLeft.closeParticle ();
        particleRight.closeParticle ();
        GameObject splashLogo = logos[index];

        if (null != splashLogo) 
        {
            // ttl is already negative here, so alpha falls from 1 to 0 over ttc, which is 0.8
            // seconds; a ttl of -0.4 gives 0.5.
            float vBound = ttc + ttl;
            float alpha = vBound / ttc;
            SpriteRenderer sp = splashLogo.GetComponent<SpriteRenderer> ();

            if (0.0f < alpha) 
            {
                Color color = sp.color;
                color.a = alpha;
                sp.color = color;
            } else 
            {
                // The logo is fully faded: move to the next logo, or start the fade to black after
                // the last one.
                index++;
                if (index >= logos.Length) 
                {
                    fadeToBlack = true;
                } else {
                    sp.color = Color.clear;
                    goNextLogo ();
                }
            }
        }
    }

    void goNextLogo(){
        showLogo = true;
        particleLeft.openParticle ();
        particleRight.openParticle ();
    }

    void GotoNextScene() 
    {
        Application.LoadLevel(nextScene);
    }
}
