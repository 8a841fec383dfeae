/*
 * Drives an externally assigned list of SpriteRenderers. Colour is read from the first non-null
 * entry, but only alpha is written to every entry. The renderer read is cached, so it stays fixed
 * until it is destroyed.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using NORVATEC.SpriteObject;

public class ListSpriteObject : SpriteObject
{
    public List<SpriteRenderer> spriteRendererList = new();
    private SpriteRenderer defaultSpriteRenderer;

    public override Color Color
    {
        get
        {
            if (defaultSpriteRenderer == null)
            {
                for (var i = 0; i < spriteRendererList.Count; i++)
                {
                    var spriteRenderer = spriteRendererList[i];
                    if (spriteRenderer == null)
                    {
                        continue;
                    }
                    // Caching keeps later reads from rescanning the list. A destroyed cached
                    // renderer compares equal to null, which triggers a fresh scan.
                    defaultSpriteRenderer = spriteRenderer;
                    return defaultSpriteRenderer.color;
                }
            }

            // Reached with no cached renderer when the list is empty or all null; that reads white.
            return defaultSpriteRenderer == null ? Color.white : defaultSpriteRenderer.color;
        }
        set
        {
            alpha = value.a;
            foreach (var item in spriteRendererList)
            {
                if (item == null)
                {
                    continue;
                }
                var color = item.color;
                // Each renderer keeps its own RGB. For example, setting (1,0,0,0.5) on a blue
                // renderer gives (0,0,1,0.5).
                item.color = new Color(color.r, color.g, color.b, alpha);
            }
        }
    }

    private float alpha;
}
