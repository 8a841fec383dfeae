/// <summary>
/// A Manager subclass that adds no members of its own.
/// </summary>
public class FungusStatusManager : Manager
{
}
