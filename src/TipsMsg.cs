/// <summary>
/// Holds string constants for tips messages and one script key.
/// </summary>
public class TipsMsg
{
	public const string ONTIPSANIMTRIGGERED = "OnTipsAnimTriggered";
	public const string ONTIPSANIMOFF = "OnTipsAnimOff";

	public const string SCRIPTKEY_TRIGGEREDFROMLAMPSHADE = "Tips_TriggeredFromLampShade";
}
