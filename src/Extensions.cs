using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The extension methods the game's scripts call on engine and collection types.
/// </summary>
public static class Extensions
{
    /// <summary>
    /// A copy of the vector with only the given axes replaced.
    /// </summary>
    public static Vector3 Change(this Vector3 v, float? x = null, float? y = null, float? z = null)
    {
        return new Vector3(x ?? v.x, y ?? v.y, z ?? v.z);
    }

    /// <summary>
    /// A copy of the vector with z taken from src.
    /// </summary>
    public static Vector3 KeepZ(this Vector3 v, Vector3 src)
    {
        return new Vector3(v.x, v.y, src.z);
    }

    public static bool ValidIndex<T>(this IList<T> list, int index)
    {
        return list != null && index >= 0 && index < list.Count;
    }

    /// <summary>
    /// A uniformly picked element; default for an empty list.
    /// </summary>
    public static T Random<T>(this IList<T> list)
    {
        if (list == null || list.Count == 0)
            return default;
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    /// <summary>
    /// Shuffles the list in place.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            T tmp = list[i];
            list[i] = list[j];
            list[j] = tmp;
        }
    }

    /// <summary>
    /// Swaps the positions of two elements of the list.
    /// </summary>
    public static void Swap<T>(this IList<T> list, T a, T b)
    {
        int indexA = list.IndexOf(a);
        int indexB = list.IndexOf(b);
        if (indexA < 0 || indexB < 0)
            return;
        list[indexA] = b;
        list[indexB] = a;
    }

    public static void SetAlpha(this SpriteRenderer spriteRenderer, float alpha)
    {
        Color color = spriteRenderer.color;
        color.a = alpha;
        spriteRenderer.color = color;
    }

    public static void SetAlpha(this Graphic graphic, float alpha)
    {
        Color color = graphic.color;
        color.a = alpha;
        graphic.color = color;
    }

    public static IDisposable AlphaBindToObservable(this SpriteRenderer spriteRenderer, IObservable<float> alphaStream)
    {
        return alphaStream.Subscribe(alpha => spriteRenderer.SetAlpha(alpha));
    }

    public static IDisposable BindToObservable(this TMP_Text text, IObservable<string> textStream)
    {
        return textStream.Subscribe(value => text.text = value);
    }

    public static IDisposable SpriteBindToObservable(this Image image, IObservable<Sprite> spriteStream)
    {
        return spriteStream.Subscribe(sprite => image.sprite = sprite);
    }

    /// <summary>
    /// Fluent; on kill the tween's captured reference is dropped.
    /// </summary>
    public static T OnKillSetNull<T>(this T tween) where T : Tween
    {
        return tween.OnKill(() => tween = null);
    }
}
