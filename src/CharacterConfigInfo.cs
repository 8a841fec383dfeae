/*
 * Serializable and fieldless; CharacterFactory takes it to make a Fungus Character.
 */
using System;

[Serializable]
public class CharacterConfigInfo
{
}
