/*
 * Loops the sprite's color through colorList and back to its starting color. Each click toggles
 * the loop between paused and running, and fires unityEvent if the current color is blue enough.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class StageThreeColorChange : MonoBehaviour
{
    public bool isPaused;
    public float changeSpeed;
    public SpriteRenderer sprtRdr;
    public UnityEvent unityEvent;
    [Range(0f, 0.5f)]
    public float colorRangeRatio;
    public float timeOffset;
    public float redXRatio;
    public float redXOffset;
    public float greenXRatio;
    public float greenXOffset;
    public float blueXRatio;
    public float blueXOffset;
    public List<Color> colorList;
    public float intervalBtwnColor;
    float timer;
    float colorIndex;
    Sequence seq;
    void Start()
    {
        if (sprtRdr == null)
        {
            sprtRdr = GetComponent<SpriteRenderer>();
        }

        seq = DOTween.Sequence();
        foreach (var color in colorList)
        {
            seq.Append(sprtRdr.DOColor(color, intervalBtwnColor));
        }
        // Ending on the color read at Start lets each pass of the endless loop begin where the
        // last one finished.
        seq.Append(sprtRdr.DOColor(sprtRdr.color, intervalBtwnColor));
        seq.SetLoops(-1);
    }

    void Update()
    {

    }

    public void UIEvt_OnPointClicked()
    {
        PauseAndCheckBlue();
    }

    void PauseAndCheckBlue()
    {
        seq.TogglePause();

        // With colorRangeRatio 0.2, a color passes when red and green are at most 0.8 and blue is
        // at least 0.8. The check runs on resume clicks as well as on pause clicks.
        if (sprtRdr.color.r <= 1f - colorRangeRatio &&
        sprtRdr.color.g <= 1f - colorRangeRatio &&
        sprtRdr.color.b >= 1f - colorRangeRatio)
        {
            unityEvent?.Invoke();
        }
    }
}
