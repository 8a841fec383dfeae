using System.Collections.Generic;
using Zenject;

/// <summary>
/// Keeps the script variables that outlast a session in the "SerialVar" block of game data: each
/// value is written to the block by key as it changes, set back after a load and back to its default
/// when the game data is cleared.
/// </summary>
public class SerialVarModule : ModuleWithGameSaveData<Dictionary<string, object>>
{
    [Inject] VarDictMgr varDictMgr;
    [Inject] TipsModule tipsModule;
    [Inject] GameDataMgr gameDataMgr;

    protected override string DataID => GameDataID.SERIAL_VAR;

    /// <summary> The prologue script's flag, which no other part registers. </summary>
    ValueVariable<bool> triggeredFromLampShade = new ValueVariable<bool>(TipsMsg.SCRIPTKEY_TRIGGEREDFROMLAMPSHADE);

    public override void Init()
    {
        base.Init();
        varDictMgr.Register(triggeredFromLampShade);
        gameDataMgr.OnDataCleared += OnDataCleared;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        varDictMgr.Unregister(triggeredFromLampShade);
        gameDataMgr.OnDataCleared -= OnDataCleared;
    }

    void OnDataCleared()
    {
        triggeredFromLampShade.Value = false;
        tipsModule.TipsStateVar.Value = null;
    }

    public override void OnDataLoaded()
    {
        Keep(triggeredFromLampShade);
        Keep(tipsModule.TipsStateVar);
    }

    void Keep<T>(IVariable<T> variable)
    {
        if (DataRef.TryGetValue(variable.Key, out var saved))
            variable.Value = ParsableObject.Parse<T>(saved);
        variable.UnregValueChange(this);
        variable.RegValueChange(this, (key, oldValue, newValue) => DataRef[key] = newValue);
    }
}
