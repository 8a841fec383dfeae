/*
 * Adds a new T component to the given GameObject through the DI container, so its dependencies are
 * injected.
 */
using UnityEngine;
using Zenject;

public class NewComponentFactory<T> : IFactory<GameObject, T> where T : Component
{
    private DiContainer container;

    public NewComponentFactory(DiContainer container)
    {
        this.container = container;
    }

    public T Create(GameObject targetGO)
    {
        return container.InstantiateComponent<T>(targetGO);
    }
}
