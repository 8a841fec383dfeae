/*
 * Lets callers poll whether an operation has finished.
 */
namespace PELTARO.Game
{
    public interface IOperationIsDone
    {
        bool IsDone { get; }
    }
}
