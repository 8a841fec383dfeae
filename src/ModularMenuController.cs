/*
 * Menu controller that hands its lifecycle to every MenuMod component on the same GameObject.
 * OnInit collects the mods and assigns itself as their MenuCtrler. The start and finish hooks go
 * to all mods, while the show and hide transitions run the mods one after another, each starting
 * when the previous one calls back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using PELTARO.Game.Menu;

/// <summary> 模组化界面控制器，使用Mod控制界面行为和表现 </summary>
/// <remarks> 使用 MenuMod 来控制界面表现动画 </remarks>
public abstract class ModularMenuController : BaseMenuController
{
    List<MenuMod> modList = new List<MenuMod>();

    protected override void OnInit(IStringObjectDict _param)
    {
        base.OnInit(_param);

        // GetComponents refills the list, so rerunning OnInit through ResetMenu picks up the
        // current mods and calls each mod's OnInit again.
        GetComponents(modList);
        modList.ForEach(mod =>
        {
            mod.MenuCtrler = this;
            mod.OnInit(_param);
        });
    }

    protected override void OnStartShow()
    {
        base.OnStartShow();
        modList.ForEach(mod => mod.OnStartShow());
    }

    protected override void ShowTransition(Action _onShowTransitionFinished)
    {
        // Builds the continuation for a mod index: with three mods, mod0 gets a callback that
        // starts mod1, whose callback starts mod2, whose callback is _onShowTransitionFinished.
        Action ModTransition(int index)
        {
            var nextIndex = index + 1;
            if (nextIndex < modList.Count)
                return () => modList[nextIndex].ShowTransition(ModTransition(nextIndex));
            else
                return _onShowTransitionFinished;
        }

        if (modList.Count > 0)
            modList[0].ShowTransition(ModTransition(0));
        else
            _onShowTransitionFinished?.Invoke();
    }
    protected override void OnShowFinished()
    {
        modList.ForEach(mod => mod.OnShowFinished());
    }

    protected override void OnStartHide()
    {
        modList.ForEach(mod => mod.OnStartHide());
    }
    protected override void HideTransition(Action _onHideTransitionFinished)
    {
        Action ModTransition(int index)
        {
            var nextIndex = index + 1;
            if (nextIndex < modList.Count)
                return () => modList[nextIndex].HideTransition(ModTransition(nextIndex));
            else
                return _onHideTransitionFinished;
        }

        if (modList.Count > 0)
            modList[0].HideTransition(ModTransition(0));
        else
            _onHideTransitionFinished?.Invoke();
    }
    protected override void OnHideFinished()
    {
        modList.ForEach(mod => mod.OnHideFinished());
    }
}
