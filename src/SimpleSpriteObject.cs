/*
 * Applies colour and alpha to every SpriteRenderer beneath this object, including inactive ones.
 * The renderers are collected once by whichever setter runs first. Color overwrites each
 * renderer's whole colour. Alpha replaces only the alpha channel and keeps each renderer's RGB,
 * while also updating the stored colour.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using NORVATEC.SpriteObject;

public class SimpleSpriteObject : SpriteObject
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
                GetComponentsInChildren(true, spriteRendererList);
            }
            color = value;
            foreach (var item in spriteRendererList)
            {
                if (item == null)
                {
                    continue;
                }
                item.color = color;
            }
        }
    }
    public override float Alpha
    {
        // Reads defer to the base implementation, not to the stored colour's alpha.
        get => base.Alpha;
        set
        {
            if (!inited)
            {
                inited = true;
                GetComponentsInChildren(true, spriteRendererList);
            }
            // This keeps a later Color read consistent with the alpha just written.
            color.a = value;
            foreach (var item in spriteRendererList)
            {
                if (item == null)
                {
                    continue;
                }
                var itemColor = item.color;
                // For example, a renderer at (0.2,0.4,0.6,1) with Alpha set to 0.3 becomes
                // (0.2,0.4,0.6,0.3).
                item.color = new Color(itemColor.r, itemColor.g, itemColor.b, value);
            }
        }
    }

    public SpriteRenderer spriteRenderer;

}
