/*
 * A serializable bundle for one draggable object: the dragged mover, its follower movers, the
 * end-target animator and event handler, and three sound names, plus hidden runtime fields for the
 * original positions and a finished flag.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

[System.Serializable]
public class S8P2DragObjectGroup
{
    public S8MoveObject dragObj;
    public Animator endTargetAnimator;
    public AnimEventHandler endTargetAnimEvtHandler;
    public string followSfx;
    public string startPaintSfx;
    public string secondPaintSfx;
    public List<S8MoveObject> followObjList;
    [HideInInspector]
    public Vector3 dragObjOrigPos;
    [HideInInspector]
    public List<Vector3> followOrigPosList;
    [HideInInspector]
    public bool finished;
}
