/// <summary>
/// 代码常量部分ID映射表 ID到Key映射
/// </summary>
public static class ConstInCodeID
{
    // Common
    public const string UI_ENABLE = "UI_Enable";
    /// <summary>
    /// Constant names are upper snake case, and each value is the key string itself, so lookups use
    /// the value; because these are const, callers compiled against them hold a copy of the value
    /// until they are rebuilt.
    /// </summary>
    public const string UI_DISABLE = "UI_Disable";
    public const string UI_CONFIRM = "UI_Confirm";
    public const string UI_CANCEL = "UI_Cancel";
    public const string UI_YES = "UI_Yes";
    public const string UI_NO = "UI_No";
    // TitleMenu
    public const string UI_TITLE_MENU_NEW_GAME = "UI_TitleMenu_NewGame";
    public const string UI_TITLE_MENU_CONTINUE = "UI_TitleMenu_Continue";
    // PauseMenu
    public const string UI_PAUSEMENU_RESET_GAME_CONFIRM = "UI_PauseMenu_ResetGameConfirm";
    public const string UI_PAUSEMENU_QUIT_GAME_CONFIRM = "UI_PauseMenu_QuitGameConfirm";
    // ChapterMenu
    public const string UI_CHAPTERMENU_SELECT_BUTTON_FORMAT = "UI_ChapterMenu_SelectButtonFormat";
    // OptionalMenu
    public const string UI_OPTIONMENU_RESOLUTION_CONFIRM_FORMAT = "UI_OptionMenu_ResolutionFormat";
    // LanguageName
    public const string UI_LANGUAGE_CHINESE = "UI_Language_Chinese";
    /// <summary>
    /// Eight language-name keys run from here through Ukrainian, while LanguageCode defines only
    /// three members, so not every key here has a matching enum value.
    /// </summary>
    public const string UI_LANGUAGE_TRADITIONAL_CHINESE = "UI_Language_TraditionalChinese";
    public const string UI_LANGUAGE_ENGLISH = "UI_Language_English";
    public const string UI_LANGUAGE_RUSSIAN = "UI_Language_Russian";
    public const string UI_LANGUAGE_JAPANESE = "UI_Language_Japanese";
    public const string UI_LANGUAGE_KOREAN = "UI_Language_Korean";
    public const string UI_LANGUAGE_TURKISH = "UI_Language_Turkish";
    public const string UI_LANGUAGE_UKRAINIAN = "UI_Language_Ukrainian";

    // Error Text
    public const string ERROR_SAVE_DATA_DISK_FULL = "Error_SaveDataDiskFull";
    /// <summary>
    /// Save errors come as three keys for disk full, unauthorized access and a general failure; the
    /// load errors below have an out-of-memory key and a general one.
    /// </summary>
    public const string ERROR_SAVE_DATA_UNAUTHORIZED_ACCESS = "Error_SaveDataUnauthorizedAccess";
    public const string ERROR_SAVE_DATA_FAILED = "Error_SaveDataFailed";
    public const string ERROR_LOAD_DATA_OUT_OF_MEMORY = "Error_LoadDataOutOfMemory";
    public const string ERROR_LOAD_DATA_FAILED = "Error_LoadDataFailed";
    public const string ERROR_STEAM_INIT_FAILED = "Error_SteamInitFailed";
    public const string ERROR_CONTINUE_LOSE_GAME_PROGRESS = "Error_ContinueLoseGameProgress";
    /// <summary>
    /// The constant is named with the spelling shown, while its key value reads
    /// Error_ContinueLoseSaveData, so code must refer to the identifier exactly as written.
    /// </summary>
    public const string ERROR_CONITNUE_LOSE_SAVE_DATA = "Error_ContinueLoseSaveData";
    public const string ERROR_CONTACT_DEVELOPER = "Error_ContactDeveloper";
    public const string ERROR_VIDEOERROR = "Error_VideoError";

    // IdToTitle
    public const string PROLOGUE_TITLE_INDEX = "Prologue_TitleIndex";
    public const string PROLOGUE_TITLE = "Prologue_Title";

    /// <summary>
    /// Each stage gets a pair, an _INDEX key and a title key, in the same shape as the Prologue
    /// pair above; StageStateEnum's StageOffBed, GameFinished and StageFinale have no pair here.
    /// </summary>
    public const string STAGEONE_TITLE_INDEX = "StageOne_TitleIndex";
    public const string STAGEONE_TITLE = "StageOne_Title";

    public const string STAGETWO_TITLE_INDEX = "StageTwo_TitleIndex";
    public const string STAGETWO_TITLE = "StageTwo_Title";

    public const string STAGETHREE_TITLE_INDEX = "StageThree_TitleIndex";
    public const string STAGETHREE_TITLE = "StageThree_Title";

    public const string STAGEFOUR_TITLE_INDEX = "StageFour_TitleIndex";
    public const string STAGEFOUR_TITLE = "StageFour_Title";

    public const string STAGEFIVE_TITLE_INDEX = "StageFive_TitleIndex";
    public const string STAGEFIVE_TITLE = "StageFive_Title";

    public const string STAGESIX_TITLE_INDEX = "StageSix_TitleIndex";
    public const string STAGESIX_TITLE = "StageSix_Title";

    public const string STAGESEVEN_TITLE_INDEX = "StageSeven_TitleIndex";
    public const string STAGESEVEN_TITLE = "StageSeven_Title";

    public const string STAGEEIGHT_TITLE_INDEX = "StageEight_TitleIndex";
    /// <summary>
    /// StageEight's pair closes the table; every pair follows the StageX_TitleIndex and
    /// StageX_Title value pattern.
    /// </summary>
    public const string STAGEEIGHT_TITLE = "StageEight_Title";
}
