/*
 * Each physics step, resizes and shifts this shadow from the light's intensity and distance,
 * relative to the scale and position captured at Start. Both scale axes grow by their alt value ×
 * intensity / coefOmbre / distance to the light, and x moves by altHorizontale × intensity /
 * coefOmbre away from the light's side. At zero or negative intensity, x and y scale drop to zero.
 */
using UnityEngine;

public class ShadowComponent : MonoBehaviour {

    public GameObject lightObject;
    public int altHorizontale = 1;
    public int altVerticale = 1;
    public int coefOmbre = 1;

    private Light light;
    private float initScaleX;
    private float initScaleY;
    private float initPosX;
    private float initPosY;

    void Start()
    {
        light = lightObject.GetComponent<Light>();
        initScaleX = this.gameObject.transform.localScale.x;
        initScaleY = this.gameObject.transform.localScale.y;
        initPosX = this.gameObject.transform.position.x;
        initPosY = this.gameObject.transform.position.y;
    }

    void FixedUpdate()
    {
        Vector3 modifPos = this.gameObject.transform.position - lightObject.transform.position;

        // A light to the left pushes the shadow right, otherwise left; e.g. start scale 1,
        // altHorizontale 1, intensity 2, coefOmbre 1, distance 4 give x scale 1.5 and an x offset
        // of 2.
        if (lightObject.transform.position.x < this.gameObject.transform.position.x)
        {
            if (light.intensity > 0)
            {
                this.gameObject.transform.localScale = new Vector3(initScaleX + (altHorizontale * light.intensity / coefOmbre / modifPos.magnitude), initScaleY + (altVerticale * light.intensity / coefOmbre / modifPos.magnitude), this.gameObject.transform.localScale.z);
                this.gameObject.transform.position = new Vector3(initPosX + (altHorizontale * light.intensity / coefOmbre), initPosY, this.gameObject.transform.position.z);

            }
            else
            {
                this.gameObject.transform.localScale = new Vector3(0, 0, this.gameObject.transform.localScale.z);
            }
        }
        else
        {
            if (light.intensity > 0)
            {
                this.gameObject.transform.localScale = new Vector3(initScaleX + (altHorizontale * light.intensity / coefOmbre / modifPos.magnitude), initScaleY + (altVerticale * light.intensity / coefOmbre / modifPos.magnitude), this.gameObject.transform.localScale.z);
                this.gameObject.transform.position = new Vector3(initPosX - (altHorizontale * light.intensity / coefOmbre), initPosY, this.gameObject.transform.position.z);
            }
            else
            {
                this.gameObject.transform.localScale = new Vector3(0, 0, this.gameObject.transform.localScale.z);
            }
        }
    }
}
