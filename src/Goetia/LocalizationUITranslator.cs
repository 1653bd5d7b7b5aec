/*
 * Translates a UI Text whose initial content is used as a localization key. It replaces the text
 * on Start, and again whenever Localization.language differs from the language remembered at the
 * last change.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Goetia
{
    public class LocalizationUITranslator : MonoBehaviour
    {
        private string key;
        
        private string language;

        private Text uiText;

        void Start()
        {
            uiText = GetComponent<Text>();
            key = uiText.text;
            language = Localization.language;
            TextUtils.GetLocalizationData(key, out var txt, out var _);
            uiText.text = txt;
        }

        void Update()
        {
            if (language != Localization.language)
            {
                uiText = GetComponent<Text>();
                uiText.text = Localization.GetTextFromKey(key).Second;
                language = Localization.language;
            }
        }
    }
}
