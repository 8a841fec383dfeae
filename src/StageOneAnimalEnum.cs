/*
 * Four animals, Cat through Bird, valued 0 to 3 in order.
 */
using UnityEngine;

public enum StageOneAnimalEnum
{
    Cat, Frog, Dog, Bird
}
