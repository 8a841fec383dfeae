/*
 * Shows an ad window that counts down from 9 to 1 and then offers an exit button. Closing the
 * window plays a pooled disappear effect, hides the window and reports through onAdClosed.
 */
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using Zenject;

public class S2AdWindow:MonoBehaviour
{
    public Animator animator;
    public AnimEventHandler animEventHandler;
    public GameObject exitBtnGO;
    public GameObject countingDownGO;
    public TextMeshPro countingDownText;
    [Inject]ObjectPool objPool;

    public Action onAdClosed;

    Sequence seq;

    void Start()
    {
        animEventHandler.OnEventTriggeredByString += AnimEventHandler_OnEventTriggeredByString;
    }

    private void OnEnable()
    {
        exitBtnGO.SetActive(false);
        countingDownGO.SetActive(true);
        countingDownText.text = "9";
        // The count is rebuilt on every enable, so each showing starts again: eight steps of 0.4 s
        // write 8 down to 1, about 3.2 s after the initial "9".
        seq = DOTween.Sequence();
        seq.SetId(this);
        for (int i = 8; i>0; i--)
        {
            seq.AppendInterval(0.4f);
            // The copy gives each callback its own value, because the for-loop variable is shared
            // across iterations and would read 0 by the time the callbacks run.
            int i_copy = i;
            seq.AppendCallback(() =>
            {
                countingDownText.text = i_copy.ToString();
            });
        }
    }

    private void Update()
    {
        
    }

    /// <summary>
    /// Any string event from the animator swaps the countdown for the exit button.
    /// </summary>
    private void AnimEventHandler_OnEventTriggeredByString(string evt)
    {
        exitBtnGO.SetActive(true);
        countingDownGO.SetActive(false);
    }

    public void ClickEvt_OnExitBtnClicked()
    {
        // The effect is placed before the window hides, using the window's current position.
        DisappearEffectComponent.GenerateDisappearEffect(transform.position, objPool);
        gameObject.SetActive(false);
        onAdClosed?.Invoke();
    }
}
