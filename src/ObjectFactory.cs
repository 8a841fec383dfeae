/*
 * Zenject placeholder factory with no arguments that produces a T.
 */
using Zenject;

public class ObjectFactory<T> : PlaceholderFactory<T>
{
}
