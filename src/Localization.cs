/*
 * Holds the current language and a table mapping keys to (speaker, text), loaded from a Resources
 * text asset named after that language; setting language reloads the table immediately.
 * InitLocalization picks the language from the publish wrapper, then from PlayerPrefs, then falls
 * back to English. CreateLocalizationFile converts a CSV TextAsset into the per-language
 * key=speaker,text files that InitHash reads. GetTextFromKey serves lookups and falls back to the
 * key itself.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
  

public class Localization
{
    public static TextAsset file;
    public static string[] LANGUAGES = { "French", "English" };
    private static string _language;
    public static string language
    {
        get => _language;
        set
        {
            // The table reloads on every assignment, including the intermediate ones in
            // InitLocalization.
            _language = value;
            InitHash();
        }
    }
    private static Dictionary<string, Pair<char, string>> locData;
    public static void InitLocalization()
    {
        language = PublishWrapperFactory.Instance.GetLanguage();
        if (language == string.Empty)
        {
            language = PlayerPrefs.GetString("language");
        }

        // If both sources are empty, the language falls back to English and is stored, so the next
        // run finds it in PlayerPrefs.
        if (language == string.Empty)
        {
            language = LANGUAGES[1];
            PlayerPrefs.SetString("language", language);
        }
    }

    public static void CreateLocalizationFile()
    {
        // Rows are split on CRLF only, so a bare newline inside a quoted cell stays part of its
        // row.
        string[] scriptLines = System.Text.RegularExpressions.Regex.Split(file.text, "\r\n");
        string fr = string.Empty;
        string en = string.Empty;
        bool first = true;
        foreach (var scriptLine in scriptLines)
        {
            if (first)
            {
                first = false;
                continue;
            }
            if (SplitCSVLine(scriptLine, out string key, out string frText, out string enText, out string speaker))
            {
                // Embedded newlines become ---- so each entry stays on one output line; for
                // example, key k1, speaker A and text Bon\njour give k1=A,Bon----jour.
                fr += key + "=" + speaker + "," + frText.Replace("\n", "----") + "\n";
                en += key + "=" + speaker + "," + enText.Replace("\n", "----") + "\n";
            }
        }

        File.WriteAllText(Application.dataPath + "/Resources/French.txt", fr);
        File.WriteAllText(Application.dataPath + "/Resources/English.txt", en);
    }
    private static bool SplitCSVLine(string line, out string key, out string fr, out string en, out string speaker)
    {
        key = line.Split(',')[0];
        // Expected columns are: key, French (optionally quoted), an empty column, English
        // (optionally quoted), anything, and a final one-letter speaker A, E, H or M. For example,
        // k1,Bonjour,,Hello,x,A yields fr Bonjour, en Hello and speaker A.
        var match = System.Text.RegularExpressions.Regex.Match(line,
                                                               @"^[^,]+,(\"".*\""|[^,]*)?,,(\"".+\""|[^,]+)?,.*,([AEHM])$",
                                                               System.Text.RegularExpressions.RegexOptions.Singleline);
        if (match.Success)
        {
            fr = match.Groups[1].Value;
            en = match.Groups[2].Value;
            speaker = match.Groups[3].Value;
            var frMatch = System.Text.RegularExpressions.Regex.Match(fr,
                                                                    @"^\""(.+)\""",
                                                                    System.Text.RegularExpressions.RegexOptions.Singleline);
            var enMatch = System.Text.RegularExpressions.Regex.Match(en,
                                                                    @"^\""(.+)\""",
                                                                    System.Text.RegularExpressions.RegexOptions.Singleline);
            // Strips only the outermost quotes of a quoted cell; any quotes inside are kept as
            // they are.
            if (frMatch.Success)
                fr = frMatch.Groups[1].Value;
            if (enMatch.Success)
                en = enMatch.Groups[1].Value;
            return true;
        }
        Debug.LogError("Could not import line with key: " + key);
        fr = string.Empty;
        en = string.Empty;
        speaker = string.Empty;
        return false;
    }
    public static Pair<char, string> GetTextFromKey(string refKey)
    {
        if (locData == null)
            InitHash();
        if (locData == null || !locData.ContainsKey(refKey))
        {
            // A missing table or key returns the key itself with speaker A, so untranslated keys
            // appear as text instead of failing.
            return new Pair<char, string>('A', refKey);
        }
        return locData[refKey];
    }

    private static void InitHash()
    {
        var asset = Resources.Load(language) as TextAsset;
        // If there is no asset for this language, the previous table is kept.
        if (asset == null)
        {
            return;
        }

        var lines = asset.text.Split('\n');
        var table = new Dictionary<string, Pair<char, string>>();
        for (var i = 0; i < lines.Length; i++)
        {
            var line = lines[i];
            if (line == string.Empty)
            {
                continue;
            }

            // Splits only at the first = and then at the first comma, so the text may contain
            // both: k1=A,Hi, there gives speaker A and text "Hi, there". Lines without an = or a
            // comma are skipped, and a repeated key keeps its last value.
            var parsed = line.Split(new char[] {'='}, 2);
            if (parsed.Length != 2)
            {
                continue;
            }
            var split = parsed[1].Split(new char[] {','}, 2);
            if (split.Length != 2)
            {
                continue;
            }
            string key = parsed[0];
            char speaker = split[0][0];
            string text = split[1];
            table[key] = new Pair<char, string>(speaker, text);
        }

        locData = table;
    }
}
