/*
 * Zenject placeholder factory mapping a string and a Transform to a GameObject.
 */
using UnityEngine;
using Zenject;

public class GOFactory : PlaceholderFactory<string, Transform, GameObject>
{
}
