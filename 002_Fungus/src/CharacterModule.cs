public class CharacterModule : Module
{
}
