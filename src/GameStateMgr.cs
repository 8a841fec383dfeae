/*
 * Tags scene objects as System or Game and removes the Game ones on request. Each object
 * registered with SceneObjectManager or taken from ObjectPool gets a GameState component set to
 * the current StateVar value. Objects whose name is in forceSystemList are the exception and are
 * always tagged System. StateVar is exposed to scripts as the string variable SceneObjectState, so
 * a script can switch the state before spawning objects. DestroyAllSceneObject later unregisters
 * and destroys objects tagged Game, and also objects that have no GameState at all.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class GameStateMgr : Manager
{
    [Inject] private SceneObjectManager sceneObjMgr;
    [Inject] private ObjectPool objectPool;
    [Inject] private VarDictMgr varDictMgr;
    [Inject] private ComponentFactory<GameState> gameStateFactory;
    
    public IVariable<GameStateEnum> StateVar { get; } = new NoKeyVar<GameStateEnum>(GameStateEnum.System);
    private const string SCENE_OBJECT_STATE_VAR = "SceneObjectState";

    private List<string> forceSystemList = new List<string>()
    {
        HUDName.LEFT_UP_CONV,
        HUDName.SPLIT_LINE,
    };

    public override void Init()
    {
        this.sceneObjMgr.OnRegister += AddOrSetGameState;
        this.objectPool.OnUse += AddOrSetGameState;

        // The setter uses Enum.Parse, which throws on text that is not a GameStateEnum member name
        // such as System or Game; the getter returns that same member name.
        varDictMgr.Register(new CustomVariable<string>(
            _key: SCENE_OBJECT_STATE_VAR,
            _getValueFunc:(string key) => { return StateVar.Value.ToString(); },
            _setValueFunc: (string key, string value) => { this.StateVar.Value = Enum.Parse<GameStateEnum>(value); }
            ));

        // Objects registered after Init are tagged System until a script writes SceneObjectState.
        this.StateVar.Value = GameStateEnum.System;
    }

    public override void OnDestroy()
    {
        this.varDictMgr.Unregister<string>(SCENE_OBJECT_STATE_VAR);
    }

    public void DestroyAllSceneObject()
    {
        foreach ((string instanceName, GameObject go) in this.sceneObjMgr.GetAll())
        {
            if (!string.IsNullOrEmpty(instanceName) && go != null)
            {
                GameState component = go.GetComponent<GameState>();
                // A missing GameState counts as Game, so untagged objects are destroyed as well.
                if (component == null || component.State == GameStateEnum.Game)
                {
                    this.sceneObjMgr.Unregister(instanceName);
                    UnityEngine.Object.Destroy(go);
                }
            }
        }
    }

    private void AddOrSetGameState(GameObject go)
    {
        GameState state = go.GetComponent<GameState>();
        if (state == null)
        {
            state = this.gameStateFactory.Create(go);
        }

        // The name check runs after the component exists, so listed objects still get a GameState,
        // but it always says System.
        if (this.forceSystemList.Contains(go.name))
        {
            state.State = GameStateEnum.System;
            return;
        }
        state.State = this.StateVar.Value;
    }
}
