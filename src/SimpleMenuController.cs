/*
 * Menu controller with one transit component for both directions. transitFinished is false while a
 * show or hide animation runs and becomes true just before the completion callback, or at once
 * when transit is null; OnInit resets it to false.
 */
using UnityEngine;
using System;
using PELTARO.Game.Menu;

/// <summary> 界面表现控制器，只包含一套界面动画，需要复杂界面动画可以继承ModularMenuController </summary>
public abstract class SimpleMenuController : BaseMenuController
{
    protected bool transitFinished;
    public BaseUITransitionComp transit;

    protected override void OnInit(IStringObjectDict _param)
    {
        base.OnInit(_param);

        transitFinished = false;
    }

    protected override void ShowTransition(Action _onShowTransitionFinished)
    {
        if (transit != null)
        {
            transitFinished = false;
            // Snapping to hidden first makes each show animation start from the hidden state.
            transit.SetHided(null);
            transit.StartShow(() =>
            {
                transitFinished = true;
                _onShowTransitionFinished?.Invoke();
            });
        }
        else
        {
            transitFinished = true;

            _onShowTransitionFinished?.Invoke();
        }
    }
    protected override void HideTransition(Action _onHideTransitionFinished)
    {
        if (transit != null)
        {
            transitFinished = false;
            transit.StartHide(() =>
            {
                transitFinished = true;
                _onHideTransitionFinished?.Invoke();
            });
        }
        else
        {
            transitFinished = true;

            _onHideTransitionFinished?.Invoke();
        }
    }
}
