/*
 * Fills a dropdown with the screen resolutions of at least 640x480, preselects the saved or
 * current one, and applies the choice together with the fullscreen toggle. The toggle is inverted:
 * on means windowed. The saved Fullscreen key holds 1 for fullscreen and 2 for windowed. Apply
 * saves width, height and mode to PlayerPrefs and refreshes the font through FontController, once
 * at once and again after a short delay.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Goetia;

namespace Goetia {
public class SetResolution : MonoBehaviour
{
    public static int MIN_WIDTH = 640;
    public static int MIN_HEIGHT = 480;

    public FontController font;

	Dropdown dropdown;	
	Toggle toggle;
	bool fullscreen;
	int resolutionIdx;
	Resolution[] Resolutions;

    // Use this for initialization
    void Start()
    {
        dropdown = GetComponentInChildren<Dropdown>();
		toggle = GetComponentInChildren<Toggle> ();
        Resolutions = Screen.resolutions;

        // The default of 1 means fullscreen, shown as the toggle off.
        int fullScreenIndex = PlayerPrefs.GetInt("Fullscreen", 1);
        if (fullScreenIndex == 1)
        {
            toggle.isOn = false;
        } else
        {
            toggle.isOn = true;
        }
        

        int width = PlayerPrefs.GetInt("width", 0);
        int height = PlayerPrefs.GetInt("height", 0);
        
        // No size has been saved yet, so the current screen size is matched instead.
        if (width == 0 && height == 0)
        {
            width = Screen.width;
            height = Screen.height;
        }

        dropdown.options.Clear();
        List<Dropdown.OptionData> list = new List<Dropdown.OptionData>();

		// cleanRes reads the Resolutions field, so the Screen.resolutions assignment above must
		// come first. Dropdown indexes line up with this filtered array.
		Resolutions = cleanRes ();
        for (int i = 0; i < Resolutions.Length; i++)
        {
            Resolution res = Resolutions[i];
            string optionText = res.width + "x" + res.height;

            Dropdown.OptionData newData = new Dropdown.OptionData();
            newData.text = optionText;
            dropdown.options.Add(newData);

            // If no resolution matches, the dropdown keeps its earlier value.
            if (res.width == width && res.height == height)
            {
                dropdown.value = i;
            }
        }

        SetRes();

    }

	Resolution[] cleanRes(){
		List<Resolution> resolutions = new List<Resolution>();
		foreach(Resolution res in Resolutions){
			if(res.width >= MIN_WIDTH && res.height >= MIN_HEIGHT){
				resolutions.Add(res);
			}
		}
		return resolutions.ToArray();
	}

	public void SetRes(){
		resolutionIdx = dropdown.value;
		// Writes the chosen resolution's caption straight into the dropdown's Label child.
		dropdown.transform.FindChild("Label").GetComponent<Text> ().text = Resolutions [resolutionIdx].width+"x"+Resolutions [resolutionIdx].height;
    }

	public void SetFullscreen()
	{
		fullscreen = !toggle.isOn;
	}

    public void Apply()
    {
        // Uses the index last stored by SetRes, which may differ from the dropdown's current
        // value.
        Resolution res = Resolutions[resolutionIdx];
		SetFullscreen ();
        Screen.SetResolution(res.width, res.height, fullscreen);

        PlayerPrefs.SetInt("Fullscreen", fullscreen ? 1 : 2);
        PlayerPrefs.SetInt("width", res.width);
        PlayerPrefs.SetInt("height", res.height);

        // Attention, on ajoute un délai entre le changement de résolution et
        // l'actualisation de la font car autrement le calcul pour déterminer
        // la largeur max pour la police est faux (HACK)
        StopCoroutine("delayUpdateFont");
        StartCoroutine("delayUpdateFont");

        font.Apply();
    }

    IEnumerator delayUpdateFont()
    {
        yield return new WaitForSeconds(0.1f);

        font.UpdateFont();
        yield return null;
    }
}

}
