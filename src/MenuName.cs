/// <summary>
/// 对话菜单名映射表 ID到Key映射
/// </summary>
public static class MenuName
{
    /// <summary>
    /// Every value here matches its constant's name exactly, so the string key for a menu is always
    /// the identifier's own text.
    /// </summary>
    public const string PauseMenu = "PauseMenu";
    public const string TutorialMenu = "TutorialMenu";
    public const string MessageBoxMenu = "MessageBoxMenu";
    public const string OptionMenu = "OptionMenu";
    public const string OperationManualMenu = "OperationManualMenu";
    public const string TitleMenu = "TitleMenu";
    public const string EndingCreditsMenu = "EndingCreditsMenu";
    public const string ChapterMenu = "ChapterMenu";
    public const string ConfirmMenu = "ConfirmMenu";

    /// <summary>
    /// Set apart from the general menus by a blank line, this is the only entry with an S1 prefix.
    /// </summary>
    public const string S1MusicScrollerMenu = "S1MusicScrollerMenu";
}
