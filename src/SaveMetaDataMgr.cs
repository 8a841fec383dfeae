using System;
using NORVATEC.SaveData;
using Zenject;

/// <summary>
/// Owns the "Meta" save block: the save data version and edition, stamped on every save.
/// </summary>
public class SaveMetaDataMgr : Manager
{
    [Serializable]
    public class Data
    {
        public int version;
        public string edition;
    }

    [Inject] private SaveDataMgr saveDataMgr;

    private JsonDataHandler<Data> dataHandler = new JsonDataHandler<Data>();

    /// <summary> What the last save or load held. </summary>
    public Data DataRef => dataHandler.DataRef;

    public override void Init()
    {
        dataHandler.BeforeSave += OnBeforeSave;
        saveDataMgr.SetStreamHandler(SaveDataID.META, dataHandler);
    }

    public override void OnDestroy()
    {
        dataHandler.BeforeSave -= OnBeforeSave;
        saveDataMgr.RemoveStreamHandler(SaveDataID.META);
    }

    private void OnBeforeSave()
    {
        DataRef.version = GameDataParams.CurSaveDataVersion;
        DataRef.edition = GameDataParams.CurSaveDataEdition;
    }
}
