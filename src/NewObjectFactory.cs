/*
 * Builds a plain T instance through the DI container, which supplies its constructor dependencies.
 */
using Zenject;

public class NewObjectFactory<T> : IFactory<T>
{
    private DiContainer container;

    public NewObjectFactory(DiContainer container)
    {
        this.container = container;
    }

    public T Create()
    {
        return container.Instantiate<T>();
    }
}
