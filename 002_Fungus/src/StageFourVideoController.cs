public class StageFourVideoController : MultiPartStageController
{
}
