/*
 * A click copies this item's sprite into the main image and makes that image opaque white.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemCodexComponent : MonoBehaviour {

    public Image mainImg;
    public Image myImg;

	public void click()
    {

        mainImg.sprite = myImg.sprite;
        if(mainImg.color != Color.white)
            mainImg.color = Color.white;
    }
}
