/// <summary>
/// Holds two string key constants, one for game progress and one for intro.
/// </summary>
public class TITHProgressKey
{
    public const string KEY_GAMEPROGRESS = "TITHProgress";
    public const string KEY_INTRO = "TITHIntro";
}
