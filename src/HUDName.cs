/// <summary>
/// HUDName 表格名映射表 ID到Key映射
/// </summary>
public static class HUDName
{
    public const string BLACK_CURTAIN = "BlackCurtain";
    public const string CURSOR_MGR = "CursorManager";
    public const string TIPS = "Tips";
    public const string RIGHT_BLACK_CURTAIN = "RightBlackCurtain";
    /// <summary>
    /// Unlike the keys above, these two values are Chinese text, so any lookup must match the exact
    /// characters.
    /// </summary>
    public const string LEFT_UP_CONV = "左上方对话底";
    public const string SPLIT_LINE = "分割图片";
}
