using UnityEngine;
using System.Collections;

/// <summary>
/// Translations by key, read on first use from Resources/language through the localisation
/// XmlParser: each leaf element's name is a key and its text the translation.
/// </summary>
public class LanguageLoader
{
    private const string LANGUAGE_FILE = "language";
    private static Hashtable mTranslations = null;

    /// <summary>
    /// The translation of aKey, else aDefault, else aKey itself.
    /// </summary>
    public static string get_translation_by_key(string aKey, string aDefault = null)
    {
        if (mTranslations == null)
        {
            LoadTranslations();
        }
        if (mTranslations.ContainsKey(aKey))
        {
            return (string)mTranslations[aKey];
        }
        return aDefault != null ? aDefault : aKey;
    }

    private static void LoadTranslations()
    {
        mTranslations = new Hashtable();
        TextAsset lFile = Resources.Load(LANGUAGE_FILE) as TextAsset;
        XmlParser lParser = XmlParser.GetInstanceForXmlLocalization();
        lParser.mParsingEvent += ParsingCompleted;
        lParser.startParsingFromData(lFile.text);
    }

    private static void ParsingCompleted(ArrayList aTagArray, ArrayList aValueArray)
    {
        for (int i = 0; i < aTagArray.Count; i++)
        {
            mTranslations[aTagArray[i]] = aValueArray[i];
        }
    }
}
