/// <summary>
/// Plain keyed variable that keeps its value in a field; change notification and skipping of equal
/// writes come from the base class.
/// </summary>
public class ValueVariable<T> : VariableBase<T>
{
    protected T value;

    protected override T Get()
    {
        return value;
    }

    protected override void Set(T targetValue)
    {
        value = targetValue;
    }

    public ValueVariable(string _key)
    {
        key = _key;
    }

    public ValueVariable(string _key, T _initValue)
    {
        key = _key;
        value = _initValue;
    }
}
