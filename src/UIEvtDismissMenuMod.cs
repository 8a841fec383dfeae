/*
 * UIEvt_Dismiss asks menuMgr to dismiss the owning menu controller.
 */
using UnityEngine;
using Zenject;

public class UIEvtDismissMenuMod : MenuMod
{
    [Inject]
    MenuMgr menuMgr;

    public void UIEvt_Dismiss()
    {
        menuMgr.DismissMenu(MenuCtrler);
    }
}
