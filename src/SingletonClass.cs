/// <summary>
/// Base of plain classes that live once: the first use of Instance makes it.
/// </summary>
public class SingletonClass<T> where T : class, new()
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new T();
            }
            return instance;
        }
    }
}
