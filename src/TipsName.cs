/// <summary>
/// Tips 表格名映射表 ID到Key映射
/// </summary>
public static class TipsName
{
    public const string OFF = "Off";

    public const string PROLOGUE_TUTORIAL = "Tutorial";
    /// <summary>
    /// PROLOGUE and STAGETHREE are null rather than keys, so callers receive null for these and
    /// must handle it before using the value as a string.
    /// </summary>
    public const string PROLOGUE = null;

    public const string STAGEONE_CLOCKISTICKING = "ClockIsTicking";
    public const string STAGEONE_FLIPSANDGLASSES = "FlipSandGlasses";
    public const string STAGEONE_SHEETMUSIC = "SheetMusic";

    public const string STAGETWO_CLOSEALL = "CloseAll";
    public const string STAGETWO_SCROLLUP = "ScrollUp";

    public const string STAGETHREE = null;

    public const string STAGEFOUR_CUTROPE = "CutRope";
    public const string STAGEFOUR_ROLLBALL = "RollBall";
    public const string STAGEFOUR_SHAKEBOTTLE = "ShakeBottle";

    /// <summary>
    /// Stage five's keys carry P1 to P5 prefixes and stage seven's carry P1 to P4 prefixes, in the
    /// order they are listed.
    /// </summary>
    public const string STAGEFIVE_P1SWAP = "P1Swap";
    public const string STAGEFIVE_P2ROTATE = "P2Rotate";
    public const string STAGEFIVE_P3PUSH = "P3Push";
    public const string STAGEFIVE_P4STICK = "P4Stick";
    public const string STAGEFIVE_P5PHOTO = "P5Photo";

    /// <summary>
    /// StageSix has a single key; no constant here covers StageEight, StageOffBed or the other
    /// stage states.
    /// </summary>
    public const string STAGESIX_FISHDIRECTION = "FishDirection";

    public const string STAGESEVEN_P1CLEARROOM = "P1ClearRoom";
    public const string STAGESEVEN_P2BUILDING = "P2Building";
    public const string STAGESEVEN_P3WOODS = "P3Woods";
    public const string STAGESEVEN_P4COLOR = "P4Color";
}
