/*
 * Picks the player's language from the system language and gives a LanguageJsonData row's text
 * in it (Chinese for any Chinese system language, else English).
 */
using UnityEngine;

public class LanguageManager : Singleton<LanguageManager>
{
    private bool isChinese;

    public void Init()
    {
        SystemLanguage language = Application.systemLanguage;
        isChinese = language == SystemLanguage.Chinese || language == SystemLanguage.ChineseSimplified || language == SystemLanguage.ChineseTraditional;
    }

    public string GetLanguage(int id)
    {
        LanguageJsonData data = JsonNetManager.Instance.GetJson<LanguageJsonData>(id);
        if (data == null)
        {
            return string.Empty;
        }
        return isChinese ? data.Chinese : data.English;
    }
}
