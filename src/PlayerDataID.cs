/// <summary>
/// 外部存档数据(Model Data)映射表
/// 当前只有元数据 该映射可修改 扩展多个MetaData至其他的外部存档文件
/// </summary>
public static class PlayerDataID
{
    /// <summary> 元数据 </summary>
    public const string META = "MetaData";
    /// <summary>成就数据</summary>
    public const string ACHIEVEMENT = "Achievement";
}
