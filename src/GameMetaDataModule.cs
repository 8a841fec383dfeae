/*
 * Binds GameMetaData to the GameDataID.META save slot; loading it triggers no extra work.
 */
using NORVATEC.SaveData;
using PELTARO;
using UnityEngine;

public class GameMetaDataModule : ModuleWithGameSaveData<GameMetaData>
{
    protected override string DataID => GameDataID.META;

    public override void OnDataLoaded()
    {
    }
}
