/*
 * Zenject placeholder factory that turns a GameObject argument into a T component.
 */
using UnityEngine;
using Zenject;

public class ComponentFactory<T> : PlaceholderFactory<GameObject, T> where T : Component
{
}
