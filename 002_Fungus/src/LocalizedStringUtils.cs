using I2.Loc;

public static class LocalizedStringUtils
{
    /// <summary>
    /// The Chinese text when the language (curLangcode, else the current one) is Simplified
    /// Chinese, else the term's translation; the Chinese text when the term has none.
    /// </summary>
    public static string GetChineseOrTranslation(this string term, string chineseFallback, string curLangcode = null)
    {
        var code = curLangcode ?? LocalizationManager.CurrentLanguageCode;
        if (code == "zh" || code == "zh-CN")
        {
            return chineseFallback;
        }
        return LocalizationManager.TryGetTranslation(term, out var translation) ? translation : chineseFallback;
    }
}
