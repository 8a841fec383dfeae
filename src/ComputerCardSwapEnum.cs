/// <summary>
/// The card pairs swapped in the stage-two card game; the names are also the animator's trigger
/// names.
/// </summary>
public enum ComputerCardSwapEnum
{
    FirstAndSecond,
    FirstAndThird,
    SecondAndThird,
}
