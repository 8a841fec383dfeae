using Zenject;

/// <summary>
/// The main scene booted as the host does, over a save folder of the test's own.
/// </summary>
internal static class UiScene
{
    public static DiContainer Boot(string persistentDataPath)
    {
        UnityEngine.PlayerLoop.Reset();
        GameHost.SetDataPaths(null, persistentDataPath);
        return GameHost.Boot().Container;
    }
}
