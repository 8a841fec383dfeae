/*
 * Declares the colour, alpha, DOTween tweening and activation operations shared by sprite-like
 * objects.
 */
using DG.Tweening;
using UnityEngine;

public interface ISpriteObject
{
    Color Color { get; set; }
    float Alpha { get; set; }
    Tweener DOAlpha(float targetAlpha, float duration);
    Tweener DOColor(Color targetColor, float duration);
    void DOComplete();
    void DOKill();
    void SetActive(bool active);
}
