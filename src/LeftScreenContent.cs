using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Content shown on the left screen by LeftScreenController.Set(content, param). This plain one
/// fades its picture in to the sprite LeftScreen/&lt;param&gt;.
/// </summary>
public class LeftScreenContent : MonoBehaviour
{
    public SpriteRenderer picture;
    public float fadeDuration = 0.5f;

    public virtual void SetParam(string param, Action _onComplete = null)
    {
        if (picture == null)
        {
            _onComplete?.Invoke();
            return;
        }
        picture.sprite = Resources.Load<Sprite>(LeftScreenController.PICTURE_PATH + param);
        var color = picture.color;
        color.a = 0f;
        picture.color = color;
        picture.DOFade(1f, fadeDuration).SetId(this).OnComplete(() => _onComplete?.Invoke());
    }

    protected virtual void OnDestroy()
    {
        DOTween.Kill(this);
    }
}
