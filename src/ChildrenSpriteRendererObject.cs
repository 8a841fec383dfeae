/*
 * Holds one colour and pushes it onto every SpriteRenderer beneath this object, including inactive
 * ones, gathered on the first Color assignment.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using NORVATEC.SpriteObject;

public class ChildrenSpriteRendererObject : SpriteObject
{
    private bool inited;
    private List<SpriteRenderer> spriteRendererList = new();
    private Color color = Color.white;
    public override Color Color
    {
        get => color;
        set
        {
            if (!inited)
            {
                inited = true;
                // Renderers are collected only once, so children added after the first set are not
                // updated.
                GetComponentsInChildren(true, spriteRendererList);
            }
            color = value;
            foreach (var item in spriteRendererList)
            {
                // Renderers destroyed since collection compare equal to null and are skipped.
                if (item == null)
                {
                    continue;
                }
                item.color = color;
            }
        }
    }
}
