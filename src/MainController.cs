/*
 * Boots the game from one scene object. Awake initializes save and game data, then every injected
 * manager and module, then loads saves and the object pool. Start runs the Game class's Enter
 * through scriptMgr after the first frame ends.
 */
using UnityEngine;
using Zenject;
using UniRx;
using System.Collections.Generic;
using System.Collections;
using PELTARO.Game;

public class MainController : MonoBehaviour
{
    [Inject] private SaveDataMgr saveDataMgr;
    [Inject] private List<IManager> managerList;
    [Inject] private List<IModule> moduleList;
    [Inject] private GameDataMgr gameDataMgr;
    [Inject] private ObjectPool objPool;
    [Inject] private ScriptMgr scriptMgr;
    [Inject] private GameStateMgr gameStateMgr;
    [Inject] private GameConfigMgr gameConfigMgr;

    private void Awake()
    {
        gameObject.name = "MainController";

        saveDataMgr.Init();
        gameDataMgr.Init();

        managerList.ForEach(mgr => mgr.Init());
        moduleList.ForEach(module => module.Init());


        saveDataMgr.Load();
        objPool.Init();
    }

    IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        var className = "Game";
        var method = "Enter";
        scriptMgr.Execute(className, method);
    }

    private void OnDestroy()
    {
        // Teardown runs modules before managers, the reverse of Awake, with gameStateMgr last.
        moduleList.ForEach(module => module.OnDestroy());
        managerList.ForEach(mgr => mgr.OnDestroy());
        gameStateMgr.OnDestroy();
    }
}
