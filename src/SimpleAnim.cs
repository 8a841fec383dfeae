/*
 * Cycles sprites on a timer. Start finds a SpriteRenderer and/or Image, lets the subclass fill
 * spriteList, seeds time with startTime and shows a frame. Update adds scaled or unscaled delta
 * from timeMgr and advances one frame whenever time passes frameInterval.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Zenject;
using PELTARO.Game;

public abstract class SimpleAnim : MonoBehaviour
{
    public float frameInterval;
    public float startTime;
    public UnityEvent onSpriteSwap;
    public bool isUseUnscaleDeltaTime = false;

    protected List<Sprite> spriteList = new List<Sprite>();
    protected SpriteRenderer spriteRenderer;
    protected Image image;
    protected float time;
    protected int index;

    [Inject] protected TimeMgr timeMgr;
    [Inject] protected IResourcesManager resMgr;

    protected abstract void InitSpriteList();

    void Start()
    { 
        spriteRenderer = GetComponent<SpriteRenderer>();
        image = GetComponent<Image>();
        spriteList.Clear();

        InitSpriteList();

        time = startTime;
        Refresh();
    }

    void Update ()
    {
        if(isUseUnscaleDeltaTime)
            time += timeMgr.unscaledDeltaTime;
        else 
            time += timeMgr.deltaTime;
        if (time > frameInterval)
        {
            // Keeps the overflow: an interval of 0.1 and a time of 0.25 leave 0.05, yet only one
            // frame advances.
            time %= frameInterval;
            Refresh();
        }
    }

    private void Refresh()
    {
        if (spriteList.Count == 0)
        {
            return;
        }

        // index is incremented before use, so with 3 sprites the first frame shown is element 1,
        // and with 1 sprite it stays 0.
        index = (int) Mathf.Repeat(++index, spriteList.Count);
        if(spriteRenderer!=null)
            spriteRenderer.sprite = spriteList[index];
        if(image!=null)
            image.sprite = spriteList[index];
        onSpriteSwap?.Invoke();
    }
}
