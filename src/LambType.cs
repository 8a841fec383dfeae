/*
 * Two lamb kinds with explicit values: Normal is 0, Emoji is 1.
 */
using UnityEngine;

public enum LambType
{
    Normal = 0,
    Emoji = 1,
}
