/*
 * Fills the animation's frames from the sprites assigned in spriteRefList, in list order; null
 * entries are added as they are.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Zenject;
using PELTARO.Game;

public class SimpleAnimByRef : SimpleAnim
{
    public List<Sprite> spriteRefList;

    protected override void InitSpriteList()
    {
        foreach (var sprite in spriteRefList)
        {
            spriteList.Add(sprite);
        }
    }
}
