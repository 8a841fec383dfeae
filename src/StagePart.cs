/*
 * Base for stage parts: an onPartComplete callback, an empty OnPartStart hook, and killing tweens
 * tagged with this object on destroy.
 */
using DG.Tweening;
using System;
using Zenject;
using UnityEngine;

public class StagePart : MonoBehaviour
{
    public Action onPartComplete;

    public virtual void OnPartStart()
    {

    }

    protected void OnDestroy()
    {
        DOTween.Kill(this);
    }
}
