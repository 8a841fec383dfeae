using NORVATEC.SaveData;
using Zenject;

/// <summary>
/// A module whose data is one sub-block of the "GameData" save block, named by DataID
/// (<see cref="GameDataID"/>). OnDataLoaded runs after a load.
/// </summary>
public abstract class ModuleWithGameSaveData<T> : Module where T : class, new()
{
    [Inject] private GameDataMgr gameDataMgr;

    private JsonDataHandler<T> dataHandler = new JsonDataHandler<T>();

    protected abstract string DataID { get; }

    public T DataRef => dataHandler.DataRef;

    public override void Init()
    {
        dataHandler.OnLoad += OnDataLoaded;
        gameDataMgr.SetStreamHandler(DataID, dataHandler);
    }

    public override void OnDestroy()
    {
        dataHandler.OnLoad -= OnDataLoaded;
        gameDataMgr.RemoveStreamHandler(DataID);
    }

    public abstract void OnDataLoaded();
}
