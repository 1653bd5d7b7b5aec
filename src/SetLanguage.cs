/*
 * Lets the player choose French or English from a dropdown. The dropdown index picks a key from
 * myKeys, which follows LANGUAGE's insertion order, so option 0 must be French and option 1
 * English.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Specialized;
using System.Collections.Generic;

public class SetLanguage : MonoBehaviour {


	static OrderedDictionary LANGUAGE;
	Dropdown dropdown;
	string[] myKeys;
	// Use this for initialization
	void Start () {
		LANGUAGE = new OrderedDictionary();
		LANGUAGE.Add ("French", "Français");
		LANGUAGE.Add ("English", "English");
		myKeys = new string[LANGUAGE.Count];
		LANGUAGE.Keys.CopyTo (myKeys, 0);

		string saveLang = PlayerPrefs.GetString("language");
		dropdown = this.GetComponent<Dropdown>();
		// The current language is found by matching option text against the native names, which
		// selects index 0 or 1.
		for (int i=0; i<dropdown.options.Count; i++)
			if ((dropdown.options[i].text == LANGUAGE["French"].ToString()) && (Localization.language == "French")) {
					dropdown.value = 0;
			} else if ((dropdown.options[i].text == LANGUAGE["English"].ToString()) && (Localization.language == "English")) {
					dropdown.value = 1;
			}
	}

	public void Set() {
		// Saves the key and switches the language. It then relabels each option by reading its
		// native name by index from LANGUAGE and looking that name up through Localization.
		PlayerPrefs.SetString ("language", myKeys [dropdown.value]);
		Localization.language = myKeys [dropdown.value];

		dropdown = this.GetComponent<Dropdown>();
		for (int i=0; i<dropdown.options.Count; i++) { 
			dropdown.options[i].text = Localization.GetTextFromKey((string) LANGUAGE[i]).Second;
		}
	}
}
