/*
 * Menu mod that snaps the transit component to hidden and plays its show animation when the menu
 * shows, and plays its hide animation when it hides. Each callback fires when the animation ends,
 * or at once if transit is null.
 */
using UnityEngine;
using System;

public class ShowHideTransitMenuMod : MenuMod
{
    public BaseUITransitionComp transit;

    public override void ShowTransition(Action _onShowTransitionFinished)
    {
        if (transit != null)
        {
            transit.SetHided(null);
            transit.StartShow(() =>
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
            transit.StartHide(() =>
            {
                _onHideTransitionFinished?.Invoke();
            });
        else
        {
            _onHideTransitionFinished?.Invoke();
        }
    }
}
