/*
 * Shared flow for scene-five puzzles. OnPartStart calls InitComp, which hides the puzzle and the
 * single mess and makes the mess transparent; the mess then fades and scales in before
 * RegMessClickable arms it. Clicking the mess reveals the puzzle, calls the subclass's
 * BeforePuzzleShow, and after the cross-fade sets the tips state and calls PuzzleStart. Subclasses
 * call OnPuzzleComplete, which fades the puzzle out, calls OnPuzzleHide and triggers
 * oneMessAnimator, whose Complete event raises onPartComplete. InitComp must run before the
 * sequences because it assigns messSpriteRenderer.
 */
using DG.Tweening;
using System;
using UniRx;
using UnityEngine;
using NORVATEC.SpriteObject;

public abstract class S5Part : StagePart
{
    public Transform messTrans;
    public ClickableCollider2D messClickable;
    public Transform oneMessTrans;
    public float messPointerDownScale;
    public SpriteObject puzzlePO;
    public Animator oneMessAnimator;

    [Zenject.Inject]
    private TipsModule tipsModule;
    [Zenject.Inject]
    protected SoundMgr soundMgr;

    /// <summary>
    /// Grid spacing that subclasses use to lay out units.
    /// </summary>
    protected const float UNIT = 2.66f;
    protected SpriteRenderer messSpriteRenderer;
    protected AnimEventHandler animEvtHandler;

    /// <summary>
    /// Zero marks the pointer-down scale as not yet built; RegMessClickable builds it once.
    /// </summary>
    protected Vector3 downScale = Vector3.zero;

    protected abstract string GameCompleteSfx { get; }
    protected abstract string TargetTipsName { get; }

    protected abstract void PuzzleStart();

    public override void OnPartStart()
    {
        base.OnPartStart();
        InitComp();

        messTrans.localScale = new Vector3(0.9f, 0.9f, 1);
        Sequence seq = DOTween.Sequence();
        soundMgr.PlaySfx("scene5_ropeshow_ini", 0.8f);
        seq.Append(messSpriteRenderer.DOFade(1, 0.5f));
        seq.Join(messTrans.DOScale(1.05f, 0.5f));
        seq.Append(messTrans.DOScale(1, 0.5f));
        seq.OnComplete(() =>
        {
            RegMessClickable();
        });
    }

    protected void InitComp()
    {
        oneMessTrans.gameObject.SetActive(false);
        puzzlePO.gameObject.SetActive(false);
        puzzlePO.Alpha = 0;
        messSpriteRenderer = messTrans.GetComponent<SpriteRenderer>();
        messSpriteRenderer.SetAlpha(0);

        animEvtHandler = oneMessAnimator.GetComponent<AnimEventHandler>();
        // Animation events from the one-mess animator drive the sound and the final completion in
        // AnimEvtHandler_OnEventTriggeredByString.
        animEvtHandler.OnEventTriggeredByString += AnimEvtHandler_OnEventTriggeredByString;
    }

    protected void RegMessClickable()
    {
        if (downScale == Vector3.zero)
        {
            downScale = new Vector3(messPointerDownScale, messPointerDownScale, 1);
        }
        // Pressing shrinks the mess to downScale; the click handler restores scale 1 before its
        // bounce.
        messClickable.PointerDownStream.Subscribe(data =>
        {
            messTrans.localScale = downScale;
        });
        messClickable.ClickStream.Subscribe(data =>
        {
            soundMgr.PlaySfx("ui_general_click", 0.8f);
            // Disabled so the reveal cannot run twice.
            messClickable.SetEnabled(false);
            messTrans.localScale = Vector3.one;
            DOTween.Sequence()
            .Append(messTrans.DOScale(new Vector3(1.05f, 1.05f, 1), 0.2f))
            .Append(messTrans.DOScale(Vector3.one, 0.3f))
            .AppendCallback(() =>
            {
                oneMessTrans.gameObject.SetActive(true);
            })
            .AppendCallback(() =>
            {
                puzzlePO.SetActive(true);
                // Subclasses lay out their units here, just as the puzzle becomes active and
                // before it fades in.
                BeforePuzzleShow();
                soundMgr.PlaySfx("scene5_puzzlegame_ini", 0.8f);
            })
            .Append(messSpriteRenderer.DOFade(0, 1))
            .Join(puzzlePO.DOAlpha(1, 1))
            .OnComplete(() => 
            {
                // Tips switch to the subclass's puzzle name, and input starts only once the puzzle
                // is fully visible.
                tipsModule.TipsStateVar.Value = TargetTipsName;
                PuzzleStart();
            });
        });
    }

    protected virtual void BeforePuzzleShow() { }

    protected void OnPuzzleComplete()
    {
        soundMgr.PlaySfx(GameCompleteSfx, 0.8f);
        // Timeline: a 0.5 s pause, a 0.5 s fade-out, the hide, a 2 s pause, then the Play trigger,
        // about 3 s after completion.
        DOTween.Sequence()
        .AppendInterval(0.5f)
        .Append(puzzlePO.DOAlpha(0, 0.5f))
        .AppendCallback(() =>
        {
            OnPuzzleHide();
            puzzlePO.gameObject.SetActive(false);
        })
        .AppendInterval(2)
        .AppendCallback(() =>
        {
            oneMessAnimator.SetTrigger("Play");
        });
    }

    protected virtual void OnPuzzleHide() {
        tipsModule.TipsStateVar.Value = TipsName.OFF;
    }

    protected void AnimEvtHandler_OnEventTriggeredByString(string obj)
    {
        switch (obj)
        {
            case "PhotoShowColor":
                soundMgr.PlaySfx("scene5_photopart_show", 0.8f);
                break;
            // Complete comes from oneMessAnimator's events, and onPartComplete follows 0.5 s
            // later; strings other than these two cases are ignored.
            case "Complete":
                DOTween.Sequence().AppendInterval(0.5f).AppendCallback(() =>
                {
                    onPartComplete?.Invoke();
                });
                break;
        }
    }

}
