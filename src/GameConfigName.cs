/// <summary>
/// GameConfig 表格名映射表 ID到Key映射
/// </summary>
public static class GameConfigName
{
    /// <summary>
    /// 章节标题对应表
    /// </summary>
    public const string STAGE_TITLE = "StageTitle";
    /// <summary>
    /// 成就设定
    /// </summary>
    public const string ACHIEVEMENT = "Achievement";
}
