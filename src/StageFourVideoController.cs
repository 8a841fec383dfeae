/// <summary>
/// A MultiPartStageController with no members or overrides of its own.
/// </summary>
public class StageFourVideoController : MultiPartStageController
{
}
