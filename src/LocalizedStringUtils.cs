using I2.Loc;

public static class LocalizedStringUtils
{
    /// <summary>
    /// The Chinese text itself when the language (curLangcode, or the current one when null) is
    /// Simplified Chinese, else the translation of the term into that language.
    /// </summary>
    public static string GetChineseOrTranslation(this string term, string chineseFallback, string curLangcode = null)
    {
        string langCode = curLangcode ?? LocalizationManager.CurrentLanguageCode;
        if (langCode == "zh-CN" || langCode == "zh")
            return chineseFallback;

        return LocalizationManager.GetTranslation(term, overrideLanguage: curLangcode);
    }
}
