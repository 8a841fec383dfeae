/*
 * Menu mod that keeps the base OnInit behaviour and holds injected menu and input managers and an
 * input table.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

public class DismissOnEscInEditorMenuMod : MenuMod
{
    [Inject]
    MenuMgr menuMgr;

    [Inject]
    InputMgr inputMgr;
    InputTable inputTable = new InputTable("DismissOnEscInEditor");

    public override void OnInit(IStringObjectDict _param)
    {
        base.OnInit(_param);
    }
}
