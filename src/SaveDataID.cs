/// <summary>
/// 存档ID表
/// </summary>
public static class SaveDataID
{
    /// <summary>
    /// META holds "Meta", unlike GameDataID.META and PlayerDataID.META, which both hold "MetaData".
    /// </summary>
    public const string META = "Meta";
    public const string PLAYER_DATA = "PlayerData";
    public const string PLAYER_PREF = "PlayerPref";
    public const string GAME_DATA = "GameData";
}
