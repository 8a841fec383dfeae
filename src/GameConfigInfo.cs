/// <summary>
/// One config entry with its key, load paths and guid.
/// </summary>
[System.Serializable]
public class GameConfigInfo 
{
    public string key;
    public string path;
    public string pathInEditor;
    public string guid;
}
