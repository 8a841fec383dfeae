/*
 * Countdown panel shown after a resolution change: it relays its two button clicks as observables
 * and, once the unscaled timer drops below zero, raises the cancel event so the change is reverted
 * unless it was confirmed in time.
 */
using System;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class ResolutionConfirmPanel : MonoBehaviour
{
    public float duration;
    public TextMeshProUGUI text;
    public Button confirmButton;
    public Button cancelButton;

    private Subject<Unit> confirmBtnClicked = new();
    public IObservable<Unit> ConfirmBtnClicked => confirmBtnClicked;
    private Subject<Unit> cancelBtnClicked = new();
    public IObservable<Unit> CancelBtnClicked => cancelBtnClicked;
    
    private float timer;
    [Inject] private TimeMgr timeMgr;
    [Inject] private ConstantsInCodeMgr constInCodeMgr;

    private void Start()
    {
        confirmButton.OnClickAsObservable().Subscribe(a => confirmBtnClicked?.OnNext(a));
        cancelButton.OnClickAsObservable().Subscribe(a => cancelBtnClicked?.OnNext(a));
    }

    private void OnEnable()
    {
        // Each activation restarts the countdown from duration.
        timer = duration;
    }

    private void Update()
    {
        timer -= timeMgr.unscaledDeltaTime;
        text.text = string.Format(constInCodeMgr.Get(ConstInCodeID.UI_OPTIONMENU_RESOLUTION_CONFIRM_FORMAT), Mathf.FloorToInt(timer));
        
        // Cancel keeps firing every frame until a subscriber deactivates the panel.
        if (timer < 0)
        {
            cancelBtnClicked?.OnNext(Unit.Default);
        }
    }
}
