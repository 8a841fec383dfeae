/*
 * Wraps the saved ProgressData and exposes it to the script variable system. Once the data loads,
 * the module registers LatestStage, FurthestStage, IsIntroCompleted and FurthestStageIndex with
 * VarDictMgr, and OnDestroy unregisters them. Setting LatestStage moves the latest stage and
 * pushes the furthest stage forward when the new value is higher. FurthestStage has no setter
 * here.
 */
using System;
using UniRx;
using UnityEngine;
using Zenject;

public class ProgressModule : ModuleWithGameSaveData<ProgressData>
{
    protected override string DataID { get=> GameDataID.PROGRESS; }
    [Inject] VarDictMgr varDictMgr;
    [Inject] VarMgr varMgr;
    [Inject] SceneInstanceManager sceneInstanceMgr;
    [Inject] GameDataMgr gameDataMgr;

    public StageStateEnum LatestStageEnum {
        get {
            return this.DataRef.latestStage;
        }
        set {
            // Furthest only ever rises, based on the enum's numeric order. Example: if furthest is
            // 5 and latest is set to 3, latest becomes 3 and furthest stays 5. Setting 7 moves
            // both to 7.
            if (value != this.DataRef.latestStage) {
                this.DataRef.latestStage = value;
                if (value > this.DataRef.furthestStage) {
                    this.DataRef.furthestStage = value;
                }
            }
        }
    }
    public StageStateEnum FurthestStageEnum {
        get {
            return this.DataRef.furthestStage;
        }
    }

    public bool IsNewGame {
        get {
            // True only when the saved latest stage is NewGame.
            return LatestStageEnum == StageStateEnum.NewGame;
        }
    }


    public override void Init() {
        base.Init();
    }

    public override void OnDestroy() {
        base.OnDestroy();
        varDictMgr.Unregister<string>("LatestStage");
        varDictMgr.Unregister<bool>("IsIntroCompleted");
        varDictMgr.Unregister<string>("FurthestStage");
        varDictMgr.Unregister<int>("FurthestStageIndex");
    }

    public override void OnDataLoaded() {
        // Registered in OnDataLoaded rather than Init because these getters read DataRef.
        varDictMgr.Register<string>(new CustomVariable<string>("LatestStage", (key)=>{
            return LatestStageEnum.ToString();
        }, (key, value) => {
            // The incoming string passes through varMgr.GetValueByString before being parsed to
            // the enum, then goes through the setter, so furthest is updated too.
            LatestStageEnum = varMgr.GetValueByString(value).Parse<StageStateEnum>();
        }));

        varDictMgr.Register<string>(new CustomVariable<string>("FurthestStage", (key) => {
            return FurthestStageEnum.ToString();
        }));

        // True for every stage except ThreeDays, including NewGame.
        varDictMgr.Register<bool>(new CustomVariable<bool>("IsIntroCompleted", key => LatestStageEnum != StageStateEnum.ThreeDays));

        // Exposes the enum's underlying integer.
        varDictMgr.Register<int>(new CustomVariable<int>("FurthestStageIndex",
                                                                (key) => (int)FurthestStageEnum));
    }
}
