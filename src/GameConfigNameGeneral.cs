/// <summary>
/// Holds string constants naming config keys. GENERAL and DEBUG_VALUE are the keys GameConfigMgr
/// passes to GetConfig for settings and debug values.
/// </summary>
public static class GameConfigNameGeneral
{
    /// <summary>
    /// Same text as GameConfigMgr.GAME_CONFIG, the resource path Init loads the index from.
    /// </summary>
    public const string GAME_CONFIG = "GameConfig";

    public const string GENERAL = "General";
    public const string OBJECT_POOL = "ObjectPool";
    public const string UI = "UI";
    public const string MENU = "Menu";
    public const string HUD = "HUD";
    public const string TUTORIAL_MENU_CONFIG = "TutorialMenuConfig";
    public const string AUDIO = "Audio";
    public const string TUTORIAL_CONFIG = "TutorialConfig";
    public const string VERSION = "Version";
    public const string CONST_IN_CODE = "ConstInCode";
    public const string TEXT_STYLE = "TextStyle";
    public const string LOCALE_VALUE = "LocaleValue";
    public const string SCRIPT_GEN = "ScriptGen";
    public const string DEBUG_VALUE = "DebugValue";
    public const string VARIABLE_LOCALIZATION = "VariableLocalization";
    public const string CHARACTER = "Character";
}
