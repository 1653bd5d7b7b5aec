/*
 * Looks up localized text by id: each "----" becomes a newline, each doubled quote a single quote,
 * and the speaker char comes back alongside. An empty id gives empty text and speaker 'A' without
 * a lookup.
 */
namespace Goetia
{
    internal class TextUtils
    {
        public static string GetLocalization(string id)
        {
            string text;
            char speaker;
            GetLocalizationData(id, out text, out speaker);
            return text;
        }

        public static void GetLocalizationData(string id, out string text, out char speaker)
        {
            if (id != string.Empty)
            {
                Pair<char, string> speakersAndText = Localization.GetTextFromKey(id);
                string s = speakersAndText.Second.Replace("----", "\n");
                // e.g. Say ""hi"" becomes Say "hi".
                s = s.Replace("\"\"", '"'.ToString());

                text = s;
                speaker = speakersAndText.First;
            }
            else
            {
                text = string.Empty;
                speaker = 'A';
            }
        }
    }
}
