/*
 * A clock menu for the three-days sequence that rings until it is clicked. On showing, both
 * transitions start hidden, the button is activated and the alarm loops after a 1 s delay. The
 * button fades in only after the whole show transition has finished. Clicking sends
 * ThreeDays_OnClockClick, dismisses the menu and plays a click sound, and hiding stops the alarm.
 */
using PELTARO.Game.Menu;
using NORVATEC;
using UnityEngine;
using Zenject;

public class ThreeDaysClockMenu : ModularMenuController
{
    public BaseUITransitionComp transit;
    public GameObject buttonGO;
    public BaseUITransitionComp btnTransit;

    [Inject] MenuMgr menuMgr = default;
    [Inject] ScriptMgr scriptMgr = default;
    [Inject] SoundMgr soundMgr = default;

    const string alarmSfx = "threedays_alarm";
    const string alarmShutDownSfx = "ui_menu_click01";

    protected override void OnStartShow()
    {
        base.OnStartShow();
        transit.SetHided();
        buttonGO.SetActive(true);
        btnTransit.SetHided();

        soundMgr.PlaySfx(alarmSfx, loop: true, volume: 0.8f, delay: 1);
    }

    protected override void ShowTransition(System.Action _onShowTransitionFinished)
    {
        // The base transition runs first, then transit's own show, and only then the caller's
        // callback.
        base.ShowTransition(() => {transit.StartShow(_onShowTransitionFinished); });
    }

    protected override void OnShowFinished()
    {
        base.OnShowFinished();
        btnTransit.StartShow();
    }

    protected override void OnStartHide()
    {
        base.OnStartHide();
        transit.SetHided();
        buttonGO.SetActive(false);

        soundMgr.StopSfx(alarmSfx);
    }

    public void UIEvt_ClockClicked()
    {
        scriptMgr.TriggerEvent("ThreeDays_OnClockClick");
        menuMgr.DismissMenu(this);

        soundMgr.PlaySfx(alarmShutDownSfx, 0.8f);
    }

}
