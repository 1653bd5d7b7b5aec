/*
 * Picks the language-specific sprite at the index given by GetID. It uses the spriteLanguage
 * version when enigmaName is recorded in GameDataManager, and the spriteOffLanguage version
 * otherwise.
 */
using UnityEngine;

namespace Goetia
{
    public class MiniGameLocalisationOnOffComponent : miniGameLocalisationComponent
    {
        public Sprite[] spriteOffLanguage;
        public string enigmaName;

        protected override void SetSprite()
        {
            int id = GetID();

            // An id of -1 leaves the sprite as it is; any other id must be valid in both arrays.
            if(id != -1)
            {
                GameDataManager gdm = GameSingleton.Instance.GameDataManager;
                if (gdm.Enigmas.Contains(enigmaName))
                {
                    GetComponent<SpriteRenderer>().sprite = spriteLanguage[id];
                }
                else
                {
                    GetComponent<SpriteRenderer>().sprite = spriteOffLanguage[id];

                }
            }
        }
    }
}
