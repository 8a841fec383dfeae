/// <summary>
/// Declares empty Start and Update; since it is not a MonoBehaviour, Unity never calls them.
/// </summary>
public class ResFactoryInEditor
{
    void Start()
    {
    }

    void Update()
    {
    }
}
