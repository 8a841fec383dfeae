/// <summary>
/// Holds string constants; the last three key the stage controller's task-completion dictionary.
/// </summary>
public class StageTwoCompleteMsg {
    public const string ONFINALANIMATIONFINISHED = "OnFinalAnimationFinished";
    public const string Computer = "Computer";
    public const string DirtyWords = "DirtyWords";
    public const string Mirror_PYQ = "Mirror_PYQ";
}
