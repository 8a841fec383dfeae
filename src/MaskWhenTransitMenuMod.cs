/*
 * Menu mod that activates maskGO and pushes an input table named after the GameObject onto
 * inputMgr while a show or hide transition runs, and removes both when it finishes. Starts and
 * finishes are paired, show with show and hide with hide; DismissImmediately calls both hide hooks
 * back to back.
 */
using UnityEngine;
using System.Collections.Generic;
using Zenject;
using PELTARO.Game.Menu;

public class MaskWhenTransitMenuMod : MenuMod
{
    public GameObject maskGO;
    [Inject]
    InputMgr inputMgr;

    InputTable maskInputTable;

    public override void OnInit(IStringObjectDict _param)
    {
        base.OnInit(_param);

        maskInputTable = new InputTable(gameObject.name);
    }

    public override void OnStartShow()
    {
        base.OnStartShow();
        maskGO.SetActive(true);
        inputMgr.Add(maskInputTable);
    }

    public override void OnShowFinished()
    {
        base.OnShowFinished();
        maskGO.SetActive(false);
        inputMgr.Remove(maskInputTable);
    }

    public override void OnStartHide()
    {
        base.OnStartHide();
        maskGO.SetActive(true);
        inputMgr.Add(maskInputTable);
    }

    public override void OnHideFinished()
    {
        base.OnHideFinished();
        maskGO.SetActive(false);
        inputMgr.Remove(maskInputTable);
    }
}
