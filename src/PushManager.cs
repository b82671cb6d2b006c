using UnityEngine;

public static class PushManager
{
    // True for a Chinese system language (the texts then show in Chinese).
    public static bool ReadLanguage()
    {
        SystemLanguage lang = Application.systemLanguage;
        return lang == SystemLanguage.Chinese || lang == SystemLanguage.ChineseSimplified || lang == SystemLanguage.ChineseTraditional;
    }
}
