/*
 * Shows a water level as a whole-number volume, where each volume maps to the local y stored at
 * that index of posList. SetWaterVolume jumps straight to a level. AddWater and RemoveWater step
 * the level and animate the move, swapping to an empty sprite at volume 0. Clicks are forwarded
 * through OnClicked and can be switched off with SetClickable.
 */
using UnityEngine;
using NORVATEC.SpriteObject;
using System.Collections.Generic;
using DG.Tweening;
using Zenject;

public class S6Water : MonoBehaviour
{
    public int Volume { get; private set; }
    public float animMoveDuration;
    public float animDuration;
    public List<float> posList;
    public Transform waterTrans;
    public SpriteObject waterSprtObj;
    public SpriteObject emptyWaterSprtObj;
    public ClickableCollider2D clickable;

    public System.Action OnClicked;
    private int maxVolume;

    public bool IsFull => maxVolume == Volume;

    private void Awake()
    {
        // With five entries in posList, maxVolume is 4, so volumes run from 0 to 4.
        maxVolume = posList.Count - 1;
    }

    public void SetWaterVolume(int target)
    {
        Volume = Mathf.Clamp(target, 0, maxVolume);
        waterTrans.localPosition = waterTrans.localPosition.Change(y: posList[Volume]);

        if (Volume == 0)
        {
            waterSprtObj.Alpha = 0f;
            emptyWaterSprtObj.Alpha = 1f;
        }
        else
        {
            waterSprtObj.Alpha = 1f;
            emptyWaterSprtObj.Alpha = 0f;
        }
    }

    public bool AddWater(int value = 1)
    {
        // The result is clamped: adding 3 at volume 3 with a maximum of 4 gives 4, and the method
        // returns true for full.
        Volume = Mathf.Clamp(Volume + value, 0, maxVolume);
        PlayAnim();
        return Volume == maxVolume;
    }

    public void RemoveWater()
    {
        if (Volume > 0)
        {
            Volume -= 1;
        }
        PlayAnim();
    }

    Sequence seq;
    /// <summary>
    /// Only one level animation runs at a time; a new call kills the old one, whose OnKill clears
    /// the field.
    /// </summary>
    void PlayAnim()
    {
        if (seq != null)
        {
            seq.Kill();
        }
        seq = DOTween.Sequence().SetId(this)
        .Append(waterTrans.DOLocalMoveY(posList[Volume], animMoveDuration));
        
        if (Volume == 0)
        {
            // At empty, the swap ends with the move. For example, a 1 s move with a 0.3 s swap
            // starts the swap at 0.7 s.
            float duration = animMoveDuration - animDuration;
            seq.Insert(duration, waterSprtObj.DOAlpha(0f, animDuration));
            seq.Insert(duration, emptyWaterSprtObj.DOAlpha(1f, animDuration));
        }
        else
        {
            seq.Join(waterSprtObj.DOAlpha(1f, animDuration)); 
            seq.Join(emptyWaterSprtObj.DOAlpha(0f, animDuration));
        }

        seq.OnKill(() => { seq = null; });
    }

    public void ClickEvt_OnClick()
    {
        OnClicked?.Invoke();
    }

    public void SetClickable(bool value)
    {
        clickable.enabled = value;
    }

    void OnDestroy()
    {
        DOTween.Kill(this);
    }
}
