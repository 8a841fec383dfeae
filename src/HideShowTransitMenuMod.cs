/*
 * Menu mod that plays the transit component in reverse: showing the menu snaps transit to its
 * shown state and plays its hide animation, and hiding the menu plays its show animation. Without
 * a transit, both callbacks fire at once.
 */
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.Events;

public class HideShowTransitMenuMod : MenuMod
{
    public BaseUITransitionComp transit;

    public override void ShowTransition(Action _onShowTransitionFinished)
    {
        if (transit != null)
        {
            transit.SetShowed(null);
            transit.StartHide(()=>
            {
                _onShowTransitionFinished?.Invoke();
            });
        }
        else
        {
            _onShowTransitionFinished?.Invoke();
        }
    }

    public override void HideTransition(Action _onHideTransitionFinished)
    {
        if (transit != null)
            transit.StartShow(() =>
            {
                _onHideTransitionFinished?.Invoke();
            });
        else
        {
            _onHideTransitionFinished?.Invoke();
        }
    }
}
