using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// <c>miniGameLocalisationComponent</c> is a class to managed the display of the sprites depending of the game language.
/// </summary>
public class miniGameLocalisationComponent : MonoBehaviour {

	/// <summary>
    /// our sprites, already loaded.
    /// </summary>
	public Sprite[] spriteLanguage;

    private static Dictionary<string, int> dictionnaryLanguageToSpriteIndex;

	// Use this for initialization
	void Start () {
		SetSprite();
	}

    /// <summary>
    /// retrieve the index of the sprite corresponding to the language in <c>spriteLanguage</c> depending of the current language.
    /// </summary>
	protected int GetID()
	{
		// -1 means no sprite exists for the current language, and SetSprite then leaves the
		// renderer's sprite as it is.
		int index = -1;

		switch ( Localization.language )
		{
			// English uses spriteLanguage[0] and French uses [1], so the inspector array must list
			// the sprites in that order.
			case "English":
				index = 0;
			break;
			case "French":
				index = 1;
			break;
		}

		return index;
	}

	protected virtual void SetSprite()
	{
		int index = GetID();

		if ( index != -1 )
		{
            // if the game doesn't contains the index, it will send an error. be sure the index from the data file is correct !
			GetComponent<SpriteRenderer>().sprite = spriteLanguage[index];
		}
	}
}
