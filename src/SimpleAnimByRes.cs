/*
 * Fills the animation's frames by loading each name in frameSpriteNameList through the injected
 * resource manager, in list order, adding whatever Load returns.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Zenject;
using PELTARO.Game;

public class SimpleAnimByRes : SimpleAnim
{
	public List<string> frameSpriteNameList;

	protected override void InitSpriteList()
    {
        foreach (var spritePath in frameSpriteNameList)
        {
            var sprite = resMgr.Load<Sprite>(spritePath);
            spriteList.Add(sprite);
        }
    }
}
