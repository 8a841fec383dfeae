/*
 * Internal enum of three states: HittingBang 0, Jumping 1, Singing 2.
 */
using UnityEngine;

enum KeElfStateEnum
{
    HittingBang,
    Jumping,
    Singing
}
