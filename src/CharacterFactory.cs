/*
 * Zenject placeholder factory making a Fungus Character from a CharacterConfigInfo.
 */
using Zenject;
using Fungus;

public class CharacterFactory : PlaceholderFactory<CharacterConfigInfo, Character>
{
}
