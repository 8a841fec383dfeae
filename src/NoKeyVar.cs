/// <summary> 
/// This class is mainly used as an temporary variable for internal computation
/// </summary>
public class NoKeyVar<T> : VariableBase<T>
{
    protected T value;

    public NoKeyVar(T value = default)
    {
        this.value = value;
    }

    protected override T Get()
    {
        return value;
    }

    protected override void Set(T targetValue)
    {
        value = targetValue;
    }

    public override string Key => string.Empty;
}
