using System;
using System.IO;
using UnityEngine;
using Zenject;

/// <summary>
/// What a test starts from: the world reset and a temp folder of its own, with the data paths
/// under it. Boot starts the game into its main scene as the host does. Dispose resets the world
/// and deletes the folder.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string Folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        PlayerLoop.Reset();
        GameHost.SetDataPaths(Path.Combine(Folder, "Data"), Path.Combine(Folder, "Persistent"));
    }

    /// <summary>The main scene booted as the host boots it (GameHost.Boot); its container.</summary>
    protected static DiContainer Boot(Action sceneContent = null)
    {
        return GameHost.Boot(sceneContent).Container;
    }

    /// <summary>A new start on the same folder: the world reset (the data paths stay), the boot again.</summary>
    protected static DiContainer Restart()
    {
        PlayerLoop.Reset();
        return Boot();
    }

    public virtual void Dispose()
    {
        PlayerLoop.Reset();
        if (Directory.Exists(Folder))
        {
            Directory.Delete(Folder, true);
        }
    }
}
