/// <summary>
/// The view's shared state, bound once per scene.
/// </summary>
public class ViewStatic
{
}
