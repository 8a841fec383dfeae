/*
 * Runs a drag-and-drop puzzle in which the draggable, target and spark at index i belong together,
 * so the lists must be parallel. Completing a target fades it out while its spark fades in, and
 * then marks that index done. Once every index is done, AllDraggableComplete moves the camera,
 * sparks, background and left screen together and ends the part through onPartComplete. Pointer
 * and trigger streams play the pickup sound, lock a draggable while it returns, and play or pause
 * a target's DOTween animation while its own draggable overlaps it.
 */
using DG.Tweening;
using Fungus;
using NORVATEC.SpriteObject;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using Zenject;

public class S8P1 : StagePart
{
    public List<DraggableTarget> draggableTargetList;
    public List<Draggable2D> draggable2DList;
    public List<GameObject> sparkGOList;
    public List<Transform> sparkMoveTargetList;
    public Transform bgTrans;
    public Transform bgTransMoveTarget;
    public List<string> smallStartMoveSfxList = new List<string>();

    bool fireworkSoundPlayed;

    [Inject]
    TwoCameraControl twoCameraControl;
    [Inject]
    LazyInject<LeftUpConvPanel> leftUpConvPanel;
    [Inject]
    HUDMgr hudMgr;
    [Inject]
    LazyInject<LeftScreenController> leftScreenController;
    [Inject]
    SoundMgr soundMgr;

    /// <summary>
    /// Holds one flag per target, added in Start in the same order as draggableTargetList; a flag
    /// is set only after that target's fade has finished.
    /// </summary>
    List<bool> draggableCompleteList = new List<bool>();

    public void Start()
    {
        bgTrans.GetComponent<Animator>().SetTrigger("Back");

        // Sparks start hidden and not draggable; each one is shown only when its matching target
        // is completed.
        sparkGOList.ForEach(go =>
        {
            go.SetActive(false);
            var draggable = go.GetComponent<Draggable2D>();
            draggable.SetEnabled(false);
        });

        for(int i = 0; i < draggableTargetList.Count; i++)
        {
            DraggableTarget draggableTarget = draggableTargetList[i];
            Draggable2D draggable = draggable2DList[i];
            // i is copied for each iteration so every lambda captures its own index instead of the
            // shared loop variable.
            int index = i;
            draggableTarget.OnDragCompletedStream.Subscribe(_ =>
            {
                var seq = DOTween.Sequence();
                // The dropped draggable disappears at once and its spark takes its place; the
                // spark's alpha is set to 0 so it can fade in.
                draggable2DList[index].gameObject.SetActive(false);
                sparkGOList[index].gameObject.SetActive(true);

                var sparkRenderer = sparkGOList[index].GetComponent<SpriteRenderer>();
                var sparkTargetRenderer = draggableTargetList[index].GetComponent<SpriteRenderer>();
                sparkRenderer.SetAlpha(0);

                // The target's fade out and the spark's fade in run together over 0.8 seconds, and
                // only then is the target hidden and its flag set.
                seq.Append(sparkTargetRenderer.DOFade(0, 0.8f))
                    .Join(sparkRenderer.DOFade(1, 0.8f))
                    .AppendCallback(() =>
                    {
                        draggableTargetList[index].gameObject.SetActive(false);
                        draggableCompleteList[index] = true;

                        // Every flag is checked, so AllDraggableComplete runs from the completion
                        // that sets the last remaining flag.
                        if (draggableCompleteList.All(result => result == true))
                            AllDraggableComplete();
                    });
            });

            // The flag is added after the subscription, which works because the callback that
            // indexes the list only runs after a fade, long after Start has filled it.
            draggableCompleteList.Add(false);

            Animator animator = draggable.GetComponent<Animator>();
            draggable.PointerDownStream.Subscribe(data =>
            {
                // The Animator is switched off while the object is held, stopping its animation
                // until the pointer-up handler turns it back on.
                animator.enabled = false;
                soundMgr.PlaySfx("ui_general_pickup", 0.8f);
            });

            draggable.PointerUpStream.Subscribe(data =>
            {
                var seq = DOTween.Sequence();

                draggable.SetEnabled(false);
                // After release the draggable stays disabled for ReturnDuration seconds; then the
                // draggable and its animator are re-enabled together.
                seq.AppendInterval(draggable.ReturnDuration)
                    .AppendCallback(() =>
                    {
                        draggable.SetEnabled(true);
                        animator.enabled = true;
                    });
            });

            // The target's tween is disabled at first and is only played by the trigger handlers
            // below.
            var draggableAnimation = draggableTarget.GetComponent<DOTweenAnimation>();
            draggableAnimation.enabled = false;

            TriggerStream draggableTriggerStream = draggableTarget.GetComponent<TriggerStream>();

            // Only the target's own draggable counts, so other draggables passing over it do not
            // start its animation; entering plays the tween and leaving pauses it without
            // rewinding.
            draggableTriggerStream.TriggerEnterStream
                .Where(collider => collider.gameObject == draggableTarget.draggable2D.gameObject)
                .Subscribe(collider =>
            {
                draggableAnimation.DOPlay();
            });

            draggableTriggerStream.TriggerExitStream
                .Where(collider => collider.gameObject == draggableTarget.draggable2D.gameObject)
                .Subscribe(collider => 
            {
                draggableAnimation.DOPause();
            });
        }
    }

    void AllDraggableComplete()
    {
        soundMgr.PlaySfx("scene8_fireworks_sizzle_lp", 0.6f, true, 0, 0.6f);
        hudMgr.Deactivate(HUDName.TIPS);

        // Every tween joined below lasts 2 seconds, like the camera move, so the camera, sparks,
        // background and left screen arrive together before the Next trigger fires.
        var seq = DOTween.Sequence().Append(twoCameraControl.To(TwoCameraControl.TargetEnum.ToCenter, 2));

        for (int i = 0; i < sparkGOList.Count; i++)
        {
            var sparkGO = sparkGOList[i];
            var sparkMoveTarget = sparkMoveTargetList[i];
            // The spark's current z is passed into Change(z: ...) when building the destination.
            seq.Join(sparkGO.transform.DOLocalMove(sparkMoveTarget.localPosition.Change(z: sparkGO.transform.localPosition.z), 2));
        }

        seq.Join(bgTrans.DOLocalMove(bgTransMoveTarget.localPosition.Change(z: bgTrans.localPosition.z), 2))
            .Join(leftScreenController.Value.MoveToS8(2))
            .AppendCallback(() =>
            {
                bgTrans.GetComponent<Animator>().SetTrigger("Next");
            })
            .Append(leftUpConvPanel.Value.MoveUp(2))
            .OnComplete(() =>
            {
                hudMgr.Deactivate(HUDName.LEFT_UP_CONV);
                hudMgr.Deactivate(HUDName.SPLIT_LINE);
                // The part ends only after the panel move finishes and both HUD elements are
                // deactivated.
                onPartComplete?.Invoke();
            });


    }

    public List<GameObject> GetSparkGOList() { return sparkGOList; }
    public Transform GetBGTrans() { return bgTrans; }
}
