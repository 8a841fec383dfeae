/// <summary>
/// A Module subclass that adds no members of its own.
/// </summary>
public class CharacterModule : Module
{
}
