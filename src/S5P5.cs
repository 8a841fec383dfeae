/*
 * Plays one scene-five part in stages. First the player drops every photo piece on its target, and
 * the pieces cross-fade into the whole photo. Then the photo is dragged sideways three times, out
 * to a side position and back to its start, fading a pal picture, then a dog picture, then a love
 * picture in and out. Progress is held in the S5State field, which the drag callbacks check and
 * advance. After the love round, a flash and rising water play, and the part reports completion.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using NORVATEC.CompValueSetter;
using UniRx;
using UnityEngine.Rendering.PostProcessing;
using Zenject;
using Object = UnityEngine.Object;
using UnityEngine.Events;
using DG.Tweening;
using System.Linq;
using Fungus;

public class S5P5 : StagePart
{
    public List<S5PhotoPartDraggableTarget> photoPartTargetList;
    public Transform photoOrigX, photoLeftX, photoRightX;

    public float photoDragTargetZone;
    public float leaveStartAlpha;

    public Draggable2D photoDraggable;
    public TransWorldPos photoPos;

    public SpriteRenderer cloth;
    public List<SpriteRenderer> photoPartList;
    public SpriteRenderer fullPhoto, sad;
    public List<SpriteRenderer> palSpriteList, dogSpriteList, loveSpriteList;

    public ClampTransXAdjuster photoClampAdjuster;

    public SpriteRenderer yellowSprite;

    public GameObject waterInTheEnd;
    public Transform waterTrans, waterTransMoveTarget;

    S5State state;

    /// <summary>
    /// Each drag round uses three consecutive members (to, from, finished), and PhotoDrag derives
    /// them by arithmetic. For example, DraggingToPalLeave + 3 is DraggingToDogLeave.
    /// </summary>
    enum S5State
    {
        SolvingRopes,
        DraggingPhotoPart,
        DraggingToPalLeave, DraggingFromPalLeave, DragPalLeaveFinished,
        DraggingToDogLeave, DraggingFromDogLeave, DragDogLeaveFinished,
        DraggingToLoveLeave, DraggingFromLoveLeave, DragLoveLeaveFinished
    }

    [Inject] SoundMgr soundMgr;

    [Inject] TipsModule tipsModule;

    void Start()
    {
        state = S5State.DraggingPhotoPart;

        // The chain starts from an empty stream and merges in only the first drag completion of
        // each piece, so every piece counts at most once.
        var stream = Observable.Empty<Unit>();
        for (int i = 0; i < photoPartTargetList.Count; i++)
        {
            var photopart = photoPartTargetList[i];
            stream = Observable.Merge(stream, photopart.OnDragCompletedStream.First());
        }
        // Each completion maps to 1 and Scan keeps a running total. With four pieces the totals
        // run 1, 2, 3, 4, and First lets only the 4 through, so OnDragPhotoPartCompleted fires
        // once.
        stream.Select(unit =>
        {
            return 1;
        }).Scan((first, second) => first + second).First(count => count == photoPartTargetList.Count)
        .Subscribe(OnDragPhotoPartCompleted);

        // The full photo, the sad picture and all three picture sets stay hidden until their steps
        // reveal them.
        fullPhoto.gameObject.SetActive(false);
        sad.gameObject.SetActive(false);
        palSpriteList.ForEach(sp => sp.gameObject.SetActive(false));
        dogSpriteList.ForEach(sp => sp.gameObject.SetActive(false));
        loveSpriteList.ForEach(sp => sp.gameObject.SetActive(false));

        // The whole-photo drag stays off until a round enables it; its sound hooks are subscribed
        // once here.
        photoDraggable.enabled = false;
        photoDraggable.PointerDownStream.Subscribe(_ =>
        {
            soundMgr.PlaySfx("scene5_photo_pickup");
        });
        photoDraggable.BeginDragStream.Subscribe(_ =>
        {
            soundMgr.PlaySfx("scene5_photo_drag");
        });
        photoDraggable.EndDragStream.Subscribe(_ =>
        {
            soundMgr.PlaySfx("scene5_photo_piece_drop");
        });

        yellowSprite.gameObject.SetActive(false);
        yellowSprite.SetAlpha(0f);

        waterInTheEnd.SetActive(false);

        // Giving minX and maxX the same start x pins the photo horizontally until a round widens
        // the clamp.
        photoClampAdjuster.minX = photoOrigX.position.x;
        photoClampAdjuster.maxX = photoOrigX.position.x;
        photoPos.Value = photoOrigX.position;
    }

    public void OnDragPhotoPartCompleted(int count)
    {
        soundMgr.PlaySfx("scene5_photo_repaired");

        // All tweens use this object as their id, so DOTween can find or kill them as a group.
        Sequence seq = DOTween.Sequence().SetId(this);
        seq.AppendInterval(1f)
        .AppendCallback(() =>
        {
            fullPhoto.gameObject.SetActive(true);
        }).Append(photoPartList[0].DOFade(0f, 1f));

        // Join runs every remaining piece's fade alongside the first piece's fade, so all pieces
        // vanish over the same second.
        for (int i = 1; i < photoPartList.Count; i++)
        {
            seq.Join(photoPartList[i].DOFade(0f, 1f));
        }

        // The pal round starts one second after the fades end; the sad picture is activated but
        // invisible until the return legs fade it in.
        seq.AppendInterval(1f)
        .AppendCallback(() =>
        {
            sad.gameObject.SetActive(true);
            sad.SetAlpha(0f);

            PhotoDrag(palSpriteList, S5State.DraggingToPalLeave, photoLeftX);
            tipsModule.TipsStateVar.Value = TipsName.STAGEFIVE_P5PHOTO;
        });
    }

    void PhotoDrag(List<SpriteRenderer> targetSpriteList, S5State draggingState, Transform dragTargetTrans)
    {
        Sequence seq = DOTween.Sequence().SetId(this);
        // For the pal round, + 1 gives DraggingFromPalLeave and + 2 gives DragPalLeaveFinished.
        S5State dragFromState = draggingState + 1, dragFinishedState = draggingState + 2;

        // Each list is read at indices 0, 1 and 2. Index 0 is faded in, then out on the outward
        // drag, while indices 1 and 2 grow from leaveStartAlpha to full.
        targetSpriteList.ForEach(sp =>
        {
            sp.gameObject.SetActive(true);
            sp.SetAlpha(0f);
        });

        // A 3 second pause before the drag is allowed.
        float pauseBeforeDrag = 3f;

        // The pal round fades its first picture in while the cloth fades out. Later rounds first
        // fade out the sad picture left by the previous round.
        if (draggingState == S5State.DraggingToPalLeave)
        {
            seq.Append(targetSpriteList[0].DOFade(1f, 1f))
            .Join(cloth.DOFade(0f, 1f))
            .AppendInterval(pauseBeforeDrag);
        }
        else if (draggingState == S5State.DraggingToDogLeave || draggingState == S5State.DraggingToLoveLeave)
        {
            seq.AppendInterval(1f).Append(sad.DOFade(0f, 1f)).AppendInterval(1f).Append(targetSpriteList[0].DOFade(1f, 1f)).AppendInterval(pauseBeforeDrag);
        }

        // The round becomes draggable only after indices 1 and 2 reach leaveStartAlpha.
        seq.Append(targetSpriteList[1].DOFade(leaveStartAlpha, 0.2f))
        .Join(targetSpriteList[2].DOFade(leaveStartAlpha, 0.2f))
        .AppendCallback(() =>
        {
            state = draggingState;

            photoDraggable.enabled = true;

            // Using Min and Max lets the clamp work whether the target lies left or right of the
            // start.
            float minX = Mathf.Min(dragTargetTrans.position.x, photoOrigX.position.x);
            float maxX = Mathf.Max(dragTargetTrans.position.x, photoOrigX.position.x);

            photoClampAdjuster.minX = minX;
            photoClampAdjuster.maxX = maxX;

            // Each drag move reads the photo's x from photoPos and branches on the current state.
            photoDraggable.DragStream.Subscribe(_ =>
            {
                float curX = photoPos.Value.x;
                if (state == draggingState)
                {
                    // With start x 0 and target x -4, curX -3 gives blackAlpha 0.75. Index 0 then
                    // sits at 0.25, and with leaveStartAlpha 0.2, indices 1 and 2 sit at 0.8.
                    float blackAlpha = Mathf.InverseLerp(photoOrigX.position.x, dragTargetTrans.position.x, curX);
                    float cameraAlpha = Mathf.Lerp(1f, 0f, blackAlpha);
                    targetSpriteList[0].SetAlpha(cameraAlpha);
                    float leaveAlpha = Mathf.Lerp(leaveStartAlpha, 1f, blackAlpha);
                    targetSpriteList[1].SetAlpha(leaveAlpha);
                    targetSpriteList[2].SetAlpha(leaveAlpha);

                    // With photoDragTargetZone 0.1, passing 90% of the way to the target switches
                    // to the return leg and hides index 0.
                    if (blackAlpha > 1f - photoDragTargetZone)
                    {
                        state = dragFromState;
                        targetSpriteList[0].SetAlpha(0f);
                    }
                }
                else if (state == dragFromState)
                {
                    // The return leg mirrors the outward one: leaveAlpha is 0 at the target and 1
                    // back at the start, so the pictures fade out as the sad picture fades in.
                    float leaveAlpha = Mathf.InverseLerp(dragTargetTrans.position.x, photoOrigX.position.x, curX);
                    float alpha = Mathf.Lerp(1f, 0f, leaveAlpha);
                    targetSpriteList[1].SetAlpha(alpha);
                    targetSpriteList[2].SetAlpha(alpha);

                    float sadAlpha = Mathf.Lerp(0f, 1f, leaveAlpha);
                    sad.SetAlpha(sadAlpha);

                    // Near the start the round ends: dragging is disabled, the photo snaps back to
                    // the start x, and this round's pictures are hidden.
                    if (leaveAlpha > 1f - photoDragTargetZone)
                    {
                        state = dragFinishedState;
                        photoDraggable.enabled = false;

                        photoPos.Value = photoPos.Value.Change(x: photoOrigX.position.x);

                        targetSpriteList.ForEach(sp =>
                        {
                            sp.gameObject.SetActive(false);
                            sp.SetAlpha(0f);
                        });

                        // The love round is last, so it ends the sequence instead of starting
                        // another round.
                        if (draggingState == S5State.DraggingToLoveLeave)
                        {
                            OnPhotoDragFinished();
                            return;
                        }

                        // The dog and love rounds both drag toward photoRightX, with the dog round
                        // following pal and the love round following dog.
                        Transform nextDragTargetTrans = photoRightX;
                        List<SpriteRenderer> nextTargetSpriteList = draggingState == S5State.DraggingToPalLeave ? dogSpriteList : loveSpriteList;
                        PhotoDrag(nextTargetSpriteList, draggingState + 3, nextDragTargetTrans);
                    }
                }
            });
        });
    }

    void OnPhotoDragFinished()
    {
        Sequence seq = DOTween.Sequence().SetId(this);
        
        yellowSprite.gameObject.SetActive(true);
        yellowSprite.SetAlpha(0f);

        waterInTheEnd.gameObject.SetActive(true);

        // The tips are turned off once all three rounds are done.
        tipsModule.TipsStateVar.Value = TipsName.OFF;

        // The timeline runs as follows: a 1 s wait, the thunder sound, and two 0.2 s up-and-down
        // flashes of the yellow overlay. Then a 0.5 s wait, the water sound, a 5 s linear rise of
        // the water to the target's local y, and a 2 s wait before completion is reported.
        seq.AppendInterval(1f)
        .AppendCallback(() =>
        {
            soundMgr.PlaySfx("scene5_thunderstorm");
        })
        .Append(yellowSprite.DOFade(1f, 0.2f)).Append(yellowSprite.DOFade(0f, 0.2f))
        .Append(yellowSprite.DOFade(1f, 0.2f)).Append(yellowSprite.DOFade(0f, 0.2f))
        .AppendInterval(0.5f)
        .AppendCallback(() =>
        {
            soundMgr.PlaySfx("scene5_water_comeout");
        })
        .Append(waterTrans.DOLocalMoveY(waterTransMoveTarget.localPosition.y, 5f).SetEase(Ease.Linear))
        .AppendInterval(2f)
        .AppendCallback(() => { onPartComplete?.Invoke(); });
    }
}
