/*
 * Moves an hourglass through its stages on repeated clicks. OnClocksFinished swaps the idle
 * hourglass for its jump version. Each later click on the standing hourglass plays the next step,
 * and the fourth click swaps it for the falling-down version.
 */
using DG.Tweening;
using UnityEngine;
using Zenject;

public class StageOneHourGlass : MonoBehaviour
{
    public float duration = 0.3f;
    public float scaleX = 0.5f;
    public float scaleY = 1.2f;
    public float xOffset = 1f;
    public GameObject hourGlassdefaultGO;
    public GameObject hourGlassJumpGO;
    public GameObject hourGlassStandGO;
    public GameObject hourGlassDownGO;

    [Inject]
    private SoundMgr soundMgr;

    /// <summary>
    /// Counts clicks on the standing hourglass; clicks past the fourth do nothing.
    /// </summary>
    private int numClicked;

    public void OnClocksFinished()
    {
        hourGlassdefaultGO.SetActive(false);
        hourGlassJumpGO.SetActive(true);
    }


    public void ClickEvt_HourGlassClicked()
    {
        numClicked++;

        // The first two clicks squash the hourglass. With the defaults, x scales to 0.5 and y to
        // 1.2 over 0.15 s, then both return to 1 over 0.15 s, while it slides right by xOffset
        // over 0.5 s.
        if (numClicked == 1 || numClicked == 2)
        {
            Sequence sequenceX = DOTween.Sequence();
            Sequence sequenceY = DOTween.Sequence();
            sequenceX.Append(hourGlassStandGO.transform.DOScaleX(scaleX, duration / 2));
            sequenceX.Append(hourGlassStandGO.transform.DOScaleX(1f, duration / 2));
            sequenceY.Append(hourGlassStandGO.transform.DOScaleY(scaleY, duration / 2));
            sequenceY.Append(hourGlassStandGO.transform.DOScaleY(1f, duration / 2));

            hourGlassStandGO.transform.DOMoveX(hourGlassStandGO.transform.position.x + xOffset, 0.5f);

            soundMgr.PlaySfx("scene1_sandglass_move01", 0.8f);
        }

        if (numClicked == 3)
        {
            // The third click tips it a further 90 degrees around z and lowers it by 0.3 over 0.2
            // s.
            hourGlassStandGO.transform.DORotate(hourGlassStandGO.transform.eulerAngles + new Vector3(0, 0, 90f), 0.2f);
            hourGlassStandGO.transform.DOMoveY(hourGlassStandGO.transform.position.y - 0.3f, 0.2f);
            soundMgr.PlaySfx("scene1_sandglass_move02", 0.8f);
        }


        if (numClicked == 4)
        {
            soundMgr.PlaySfx("scene1_sandglass_move03", 0.8f);
            hourGlassStandGO.SetActive(false);
            hourGlassDownGO.SetActive(true);
        }
    }
}
