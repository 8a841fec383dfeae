[System.Serializable]
public enum LanguageCode
{
    /// <summary>
    /// Member names are kept as spelled because serialized data may refer to them by name.
    /// </summary>
    SimplefiedChinese,      // 简体中文
    Japnese,                // 日文
    English                 // 英语
}
