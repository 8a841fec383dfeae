/*
 * Maps an AssetBundle name to a scene path.
 */
namespace PELTARO.Game
{
    public interface IScenePathGetter
    {
        string GetScenePath(string abName);
    }
}
