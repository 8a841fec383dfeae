using NORVATEC.SaveData;
using Zenject;

/// <summary>
/// A manager whose data is one sub-block of the "PlayerData" save block, named by DataID
/// (<see cref="PlayerDataID"/>). OnDataLoaded runs after a load.
/// </summary>
public abstract class ManagerWithPlayerSaveData<T> : Manager where T : class, new()
{
    [Inject] private PlayerDataMgr playerDataMgr;

    private JsonDataHandler<T> dataHandler = new JsonDataHandler<T>();

    protected abstract string DataID { get; }

    public T DataRef => dataHandler.DataRef;

    public override void Init()
    {
        dataHandler.OnLoad += OnDataLoaded;
        playerDataMgr.SetStreamHandler(DataID, dataHandler);
    }

    public override void OnDestroy()
    {
        dataHandler.OnLoad -= OnDataLoaded;
        playerDataMgr.RemoveStreamHandler(DataID);
    }

    public abstract void OnDataLoaded();
}
