/// <summary>
/// 游戏内存数据(Model Data)映射表
/// 当前游戏只有一个GameData文件 该映射可修改 扩展多个GameData文件
/// </summary>
public static class GameDataID
{
    /// <summary> 元数据 </summary>
    public const string META = "MetaData";
    /// <summary> 序列化变量 </summary>
    public const string SERIAL_VAR = "SerialVar";
    /// <summary> 进度数据 </summary>
    public const string PROGRESS = "Progress";
    /// <summary> 画板模型数据 </summary>
    public const string PAINTING = "Painting";
}
