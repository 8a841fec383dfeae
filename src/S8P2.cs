/*
 * Runs a stage part in which sparks placed from the right camera's view are dragged across into
 * the main view, each carrying a trail of followers, and are then handed to physics to fly to an
 * end animation. SetSparkGOList must run first: it fills sparkDraggableList, whose order has to
 * match dragAndFollowGroupList because GetDragGroup pairs them by index. OnPartStart plays a
 * frame-by-frame intro, then wires pointer-down, drag and pointer-up streams on every spark; a
 * crossing marks the group finished and locks all sparks. Animation events from each group's end
 * target then play sounds and either unlock unfinished sparks or complete the part.
 */
using DG.Tweening;
using Fungus;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using Zenject;

public class S8P2 : StagePart
{
    /// <summary>
    /// Distance in the XY plane at which a flying object counts as arrived at its end target and is
    /// hidden.
    /// </summary>
    public float followEndDistance;
    /// <summary>
    /// Seconds between successive intro frames in startLeftAnimGOList.
    /// </summary>
    public float startAnimInterval;
    public List<S8P2DragObjectGroup> dragAndFollowGroupList;
    public Transform rightTrans;
    public List<GameObject> startLeftAnimGOList;
    public S8EyeControlller eyeController;
    public Transform splitLineTrans;

    [Inject(Id = "右摄像机")]
    private LazyInject<Camera> rightCamera;

    // will be init in SetSparkGOList()
    private List<Draggable2D> sparkDraggableList = new List<Draggable2D>();
    /// <summary>
    /// Builds the handler for one group's end-target animation events. On Complete, the part ends
    /// only once every group is finished; otherwise this group's objects are hidden and the sparks
    /// of groups not yet finished are unlocked for the next drag.
    /// </summary>
    public Action<string> GetAnimEvtAction(S8P2DragObjectGroup followGroup)
    {
        return new System.Action<string>((obj) =>
        {
            if (obj == "FirstPaint")
            {
                soundMgr.PlaySfx(followGroup.startPaintSfx, 0.8f, false);
            }
            else if (obj == "SecondPaint" && !string.IsNullOrEmpty(followGroup.secondPaintSfx))
            {
                soundMgr.PlaySfx(followGroup.secondPaintSfx, 0.8f, false);
            }
            else if (obj == "Complete")
            {
                if (dragAndFollowGroupList.All(group => group.finished))
                {
                    onPartComplete?.Invoke();
                }
                else
                {
                    followGroup.dragObj.gameObject.SetActive(false);
                    followGroup.followObjList.ForEach(followObj => followObj.gameObject.SetActive(false));

                    sparkDraggableList.Where(draggable => GetDragGroup(draggable).finished == false).ToList().
                        ForEach(draggable => draggable.SetEnabled(true));
                    this.eyeController.followingTargetType = S8EyeControlller.FollowingTarget.Right;
                }
            }
        });

    }

    /// <summary>
    /// Drag object of the group being held; null when nothing is held or once a crossing has handed
    /// it to physics, which stops the per-frame mouse following.
    /// </summary>
    private Transform curDraggedObj;


    /// <summary>
    /// Stores every drag and follow object's starting local position so a released, unfinished drag
    /// can put them back, and hides all end animations until an arrival shows them.
    /// </summary>
    private void Awake()
    {
        dragAndFollowGroupList.ForEach(group =>
        {
            // 用于恢复 drag 和 follow 都回到原位
            group.dragObjOrigPos = group.dragObj.transform.localPosition;
            // Positions are kept index-aligned with followObjList, which the reset loop on pointer
            // up relies on.
            group.followOrigPosList.Clear();
            group.followObjList.ForEach(obj => {
                group.followOrigPosList.Add(obj.transform.localPosition);
            });

            group.endTargetAnimator.gameObject.SetActive(false);
        });
        this.splitLineTrans.localPosition = this.splitLineTrans.localPosition.Change(z: 0f);
    }

    private Animator bgAnim;

    public override void OnPartStart()
    {
        this.eyeController.followingTargetType = S8EyeControlller.FollowingTarget.Right; // 始终看 drag obj
        base.OnPartStart();

        // Intro: frame 0 shows at once and each later frame replaces the previous one after
        // startAnimInterval; with three frames and 0.5 s, frame 1 appears at 0.5 s and frame 2 at
        // 1.0 s, after which the drag wiring below runs. The list must not be empty.
        Sequence seq = DOTween.Sequence();
        startLeftAnimGOList.ForEach(go => go.SetActive(false));
        this.startLeftAnimGOList[0].SetActive(true);
        for (int i = 1; i < startLeftAnimGOList.Count; i++)
        {
            int curIndex = i; // accessible for modified closure
            GameObject go = this.startLeftAnimGOList[i];
            seq.AppendInterval(this.startAnimInterval);
            seq.AppendCallback(() =>
            {
                go.SetActive(true);
                this.startLeftAnimGOList[curIndex - 1].SetActive(false);
            });
        }

        // Grows into a merge of every spark's pointer-down stream and is subscribed only after the
        // loop, so it covers all sparks.
        var firstTimeBeginDrag = Observable.Empty<UniRx.Unit>();

        seq.AppendCallback(() => {
            // 注册每个 Drag 事件
            sparkDraggableList.ForEach(draggable => {
                draggable.SetEnabled(true);

                firstTimeBeginDrag = Observable.Merge(firstTimeBeginDrag, draggable.PointerDownStream.Select(data => UniRx.Unit.Default));
                draggable.PointerDownStream.Subscribe(data => {
                    // Presses on locked sparks are ignored.
                    if (data.Item1.DragEnabled == false)
                    {
                        return;
                    }
                    // The spark's own sprite is hidden while its drag object and followers stand
                    // in for it.
                    var spriteRenderer = GetDraggableSpriteRenderer(data.Item1);
                    spriteRenderer.enabled = false;

                    var dragGroup = GetDragGroup(data.Item1);
                    curDraggedObj = dragGroup.dragObj.transform;
                    curDraggedObj.gameObject.SetActive(true);
                    dragGroup.followObjList.ForEach(moveObj => moveObj.gameObject.SetActive(true));

                    this.eyeController.followingTargetType = S8EyeControlller.FollowingTarget.Mouse; // 始终看鼠标
                    this.soundMgr.PlaySfx(dragGroup.followSfx, 0.8f, true);
                });

                // 让光的位置随着 鼠标 移动 
                draggable.UpdateWhileDragStream.Subscribe(b => {
                    if (curDraggedObj != null)
                    {
                        var targetGroup = GetDragGroup(b);
                        // Crossing test: the drag object and every follower must have a negative
                        // local x.
                        bool followObjsAllInRight = targetGroup.followObjList.All(obj => obj.transform.localPosition.x < 0);
                        if (curDraggedObj.localPosition.x < 0 && followObjsAllInRight)
                        {
                            // Hand-off: clearing curDraggedObj stops mouse following, and the
                            // dynamic Rigidbody2D plus S8MoveObject steer the objects toward the
                            // end target.
                            var moveObj = curDraggedObj.GetComponent<S8MoveObject>();
                            this.curDraggedObj = null;
                            moveObj.enabled = true;
                            moveObj.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;

                            SetAndDeactiveWhenPosCloseToTarget(moveObj, targetGroup);
                            targetGroup.followObjList.ForEach(obj => SetAndDeactiveWhenPosCloseToTarget(obj, targetGroup));
                            
                            bgAnim.SetTrigger("Next");
                            this.splitLineTrans.localPosition = this.splitLineTrans.localPosition.Change(z: 8.1f);
                            this.soundMgr.StopSfx(targetGroup.followSfx);

                            // 动画演完，这一组 finish
                            sparkDraggableList.ForEach(a => a.SetEnabled(false));
                            targetGroup.finished = true;

                            this.eyeController.followingTargetType = S8EyeControlller.FollowingTarget.CustomTarget;
                            this.eyeController.customFollowingTarget = moveObj.transform;
                        }
                        else
                        {
                            // Follows the mouse but keeps the object's own z, so its depth order
                            // is unchanged.
                            var pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                            curDraggedObj.position = pos.Change(z: curDraggedObj.position.z);
                        }
                    }
                });

                draggable.PointerUpStream.Subscribe(data => {
                    if (data.Item1.DragEnabled == false)
                    {
                        return;
                    }
                    var dragGroup = GetDragGroup(data.Item1);
                    
                    // An unfinished release shows the spark again and puts every group's drag and
                    // follow objects back at their stored positions.
                    if (dragGroup.finished == false)
                    {
                        var spriteRenderer = GetDraggableSpriteRenderer(data.Item1);
                        spriteRenderer.enabled = true;
                        this.curDraggedObj.gameObject.SetActive(false);
                        dragGroup.followObjList.ForEach(moveObj => moveObj.gameObject.SetActive(false));
                        this.curDraggedObj = null;
                        // 把光的 transform 都复位
                        dragAndFollowGroupList.ForEach(group => {
                            group.dragObj.transform.localPosition = group.dragObjOrigPos;
                            for (int i = 0; i < group.followObjList.Count; i++)
                            {
                                group.followObjList[i].transform.localPosition = group.followOrigPosList[i];
                            }
                        });
                    }
                    else
                    {
                        // A finished group's spark is hidden for good.
                        data.Item1.gameObject.SetActive(false);
                    }
                    this.eyeController.followingTargetType = S8EyeControlller.FollowingTarget.Right; // 始终看 drag obj
                    this.soundMgr.StopSfx(dragGroup.followSfx);
                });
            });

            dragAndFollowGroupList.ForEach(group => {
                // Handlers are added once, when the intro ends.
                group.endTargetAnimEvtHandler.OnEventTriggeredByString += this.GetAnimEvtAction(group);
            });

            // Only the first press on any spark stops the looping sizzle, after a 0.6 s delay.
            firstTimeBeginDrag.First().Subscribe(unit => soundMgr.StopSfx("scene8_fireworks_sizzle_lp", delayStartSec:0.6f));
        });
    }


    /// <summary>
    /// Polls the object's position every frame; the first time it comes within followEndDistance of
    /// the end target, ignoring z, the object is hidden and the end animation is shown.
    /// FirstOrDefault emits a default tuple if the stream ends with no match, so a null trans is
    /// skipped.
    /// </summary>
    private void SetAndDeactiveWhenPosCloseToTarget(S8MoveObject obj, S8P2DragObjectGroup group)
    {
        var target = group.endTargetAnimator.transform;
        obj.target = target;
        obj.transform.ObserveEveryValueChanged(trans => (trans: trans, position: trans.position)).
            Where(data => (data.position - target.position).Change(z: 0).magnitude < followEndDistance).FirstOrDefault().Subscribe(data => {

            if (data.trans == null)
            {
                return;
            }

            data.trans.gameObject.SetActive(false);
            group.endTargetAnimator.gameObject.SetActive(true);
        });
    }

    private static SpriteRenderer GetDraggableSpriteRenderer(Draggable2D draggable)
    {
        return draggable.GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// Pairs a spark with its group by list position; a draggable that is not in sparkDraggableList
    /// gives index -1 and throws.
    /// </summary>
    private S8P2DragObjectGroup GetDragGroup(Draggable2D draggable)
    {
        var index = this.sparkDraggableList.IndexOf(draggable);
        return this.dragAndFollowGroupList[index];
    }

    /// <summary>
    /// Registers sparks in list order, which sets the spark-to-group pairing. It moves the sparks
    /// and the background into the main view and leaves every spark locked until the intro ends.
    /// </summary>
    public void SetSparkGOList(List<GameObject> spartGOList, Transform bgTrans)
    {
        foreach (var go in spartGOList)
        {
            this.sparkDraggableList.Add(go.GetComponent<Draggable2D>());
            var trans = go.transform;
            SetTransPosFromRightToMain(trans);

            go.AddComponent<Draggable2DReturnWhenEndDrag>();
        }
        SetTransPosFromRightToMain(bgTrans);

        this.sparkDraggableList.ForEach(draggable2D => draggable2D.SetEnabled(false));
        this.bgAnim = bgTrans.GetComponent<Animator>();
    }

    private void SetTransPosFromRightToMain(Transform trans)
    {
        // Maps a right-camera position into main-camera world space by shifting its viewport x by
        // half the left screen ratio; for example, viewport x 0.5 with a ratio of 0.6 becomes 0.8.
        var posRight = this.rightCamera.Value.WorldToViewportPoint(trans.position) + new Vector3(this.twoCameraControl.leftScreenRatioVar.Value / 2f, 0);
        trans.position = Camera.main.ViewportToWorldPoint(posRight);
        // Parented under rightTrans while keeping the converted world position.
        trans.SetParent(this.rightTrans, worldPositionStays: true);
    }

    [Zenject.Inject]
    private SoundMgr soundMgr;
    [Zenject.Inject]
    private TwoCameraControl twoCameraControl;

    /// <summary>
    /// Editor helper: drag objects get smooth 0.06. Followers stack slightly behind in z (0.1,
    /// 0.11, ...), get a random 0.6–0.8 scale, and their smooth rises from 0.07 for the first to
    /// 0.19 for the last, so three followers get 0.07, 0.13 and 0.19. A single follower gets 0.07,
    /// since InverseLerp over an empty range returns 0.
    /// </summary>
    [ContextMenu("Set Params")]
    public void SetDragObjectParams()
    {
        foreach (var group in dragAndFollowGroupList)
        {
            group.dragObj.smooth = 0.06f;

            for (int i = 0; i < group.followObjList.Count; i++)
            {
                var obj = group.followObjList[i];
                obj.transform.localPosition = obj.transform.localPosition.Change(z: 0.1f + i * 0.01f);
                float scale = UnityEngine.Random.Range(0.6f, 0.8f);
                obj.transform.localScale = new Vector3(scale, scale, 1f);

                obj.smooth = Mathf.Lerp(0.07f, 0.19f, Mathf.InverseLerp(0f, group.followObjList.Count - 1, i));
            }
        }
    }
}
