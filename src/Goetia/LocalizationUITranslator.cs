using UnityEngine;
using UnityEngine.UI;

namespace Goetia
{
    /// <summary>
    /// Translates a UI Text in Start, using its authored text as the key. It translates again
    /// whenever Localization.language changes.
    /// </summary>
    public class LocalizationUITranslator : MonoBehaviour
    {
        private string key;
        
        private string language;

        private Text t;

        void Start()
        {
            t = GetComponent<Text>();
            // The key has to be read before the text is replaced by its translation.
            key = t.text;
            language = Localization.language;
            TextUtils.GetLocalizationData(key, out var txt, out var _);
            t.text = txt;
        }

        void Update()
        {
            if (language != Localization.language)
            {
                t = GetComponent<Text>();
                t.text = Localization.GetTextFromKey(key).Second;
                language = Localization.language;
            }
        }
    }
}
