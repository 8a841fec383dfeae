/*
 * Stores the starting sorting order of each sprite renderer in Awake and later sets every order to
 * that start plus an offset. Awake has to run before ApplyOffset, since the offset reads the
 * recorded values.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Abstract base class for sprite order setter scripts
/// </summary>
public abstract class RendererOrderSetter : MonoBehaviour
{
    public abstract void ApplyOffset(int _order);
}

/// <summary>
/// Sprite order setter script
/// </summary>
public class SpriteRendererOrderSetter : RendererOrderSetter
{
    public bool getChildren = true; 
    public List<SpriteRenderer> additional; 
    private List<SpriteRenderer> spriteRendererList = new List<SpriteRenderer>(); 
    /// <summary>
    /// Keyed by renderer, so one listed both as a child and in additional is recorded once.
    /// </summary>
    private Dictionary<SpriteRenderer, (int, int, string)> spriteRendererDict = new Dictionary<SpriteRenderer, (int, int, string)>(); 
    void Awake()
    {
        // Get child objects
        if (getChildren)
        {
            // The true argument includes renderers on inactive children.
            GetComponentsInChildren<SpriteRenderer>(true, spriteRendererList);
        }
        // Register additional 
        spriteRendererList.AddRange(additional);
        // Record base data
        foreach(var sprite in spriteRendererList)
        {
            if (sprite == null)
                continue;
            spriteRendererDict[sprite] = (
                sprite.sortingOrder, 
                sprite.sortingLayerID, 
                sprite.sortingLayerName);
        }
    }

    public override void ApplyOffset(int _offset)
    {
        foreach (var sprite in spriteRendererList)
        {
            if (sprite == null)
                continue;
            // Offsets replace rather than add up: with a base of 2, ApplyOffset(5) gives 7 and a
            // following ApplyOffset(3) gives 5.
            sprite.sortingOrder = spriteRendererDict[sprite].Item1 + _offset;
        }
    }
}
