/*
 * Registers itself in Managers, takes the device language at Start and looks up UI strings by key,
 * logging and returning an empty string when a table or key is missing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TranslateManager : MonoBehaviour
{
    public SystemLanguage lang;

    void Start()
    {
        Managers.TranslateManager = this;
        lang = Application.systemLanguage;
    }

    public string getTranslation(string str)
    {
        // lang comes from the system only in Start; setting it later changes which table later
        // lookups use.
        var translates = getTranslations(lang);
        if (translates == null)
        {
            Debug.LogWarning($"TRANSLATE: {lang} icin dict yok");
            return string.Empty;
        }
        if (!translates.ContainsKey(str))
        {
            Debug.LogError($"TRANSLATE: {str} icin ceviri yok");
            return string.Empty;
        }

        return translates[str];
    }

    public void FindTextComponents()
    {
        // Only logs each Text's current content and changes nothing.
        Text[] allTexts = FindObjectsOfType<Text>();
        foreach (Text item in allTexts)
        {
            Debug.Log("Translate: " + item.text);
        }
    }

    public static Dictionary<string, string> getTranslations(SystemLanguage lang)
    {
        if (lang == SystemLanguage.Russian)
        {
            return TranslateContents.Russian;
        }
        return TranslateContents.Russian;
    }
}
