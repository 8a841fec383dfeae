/*
 * Turns pointer and collision input on a 2D object into click notifications and reactive streams.
 * A click comes from a left-button pointer click, a pointer down when onPointerDown is set, or a
 * collision with a collider whose name contains the marker text. While the component is enabled, a
 * click runs the IClickEventHandler components collected in Awake, then the inspector UnityEvent,
 * then ClickStream. The per-phase pointer streams are created only when first read. SetEnabled
 * keeps the component flag, EnableStream and the collider in step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UniRx;


public class ClickableCollider2D : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, IDragHandler, IEndDragHandler
{

    /// <summary>
    /// 有感受链接部分的Click事件处理
    /// </summary>
    private List<IClickEventHandler> clickEventHandlerList = new List<IClickEventHandler>();

    /// <summary>
    /// 被点击时触发的事件，可以在prefab上设置
    /// </summary>
    public UnityEvent unityEvent;
    /// <summary>
    /// Emits this component after the handlers and the UnityEvent have run, so subscribers see the
    /// click last.
    /// </summary>
    private Subject<ClickableCollider2D> clickStream = new Subject<ClickableCollider2D>();
    /// <summary>
    /// Starts false until SetEnabled is called. As a UniRx ReactiveProperty it gives each new
    /// subscriber the current value and notifies only on change.
    /// </summary>
    private ReactiveProperty<bool> enableProperty = new ReactiveProperty<bool>();

    /// <summary>
    /// 使用OnPointerDown代替OnPointerClick
    /// </summary>
    public bool onPointerDown = false;
    public IObservable<ClickableCollider2D> ClickStream
    {
        get { return clickStream; }
    }

    /// <summary>
    /// Each subject stays null until its property getter first runs, so the handlers below drop
    /// events until someone has asked for that stream.
    /// </summary>
    private Subject<(ClickableCollider2D, PointerEventData)> pointerDownStream;
    private Subject<(ClickableCollider2D, PointerEventData)> pointerUpStream;
    private Subject<(ClickableCollider2D, PointerEventData)> pointerEnterStream;
    private Subject<(ClickableCollider2D, PointerEventData)> pointerExitStream;
    private Subject<(ClickableCollider2D, PointerEventData)> pointerDragEndStream;
    public IObservable<(ClickableCollider2D, PointerEventData)> PointerDownStream
    {
        get
        {
            if (pointerDownStream == null)
            {
                pointerDownStream = new Subject<(ClickableCollider2D, PointerEventData)>();
            }
            return pointerDownStream;
        }
    }

    public IObservable<(ClickableCollider2D, PointerEventData)> PointerUpStream
    {
        get
        {
            if (pointerUpStream == null)
            {
                pointerUpStream = new Subject<(ClickableCollider2D, PointerEventData)>();
            }
            return pointerUpStream;
        }
    }

    public IObservable<(ClickableCollider2D, PointerEventData)> PointerDragEndStream
    {
        get
        {
            if (pointerDragEndStream == null)
            {
                pointerDragEndStream = new Subject<(ClickableCollider2D, PointerEventData)>();
            }
            return pointerDragEndStream;
        }
    }

    public IObservable<(ClickableCollider2D, PointerEventData)> PointerExitStream
    {
        get
        {
            if (pointerExitStream == null)
            {
                pointerExitStream = new Subject<(ClickableCollider2D, PointerEventData)>();
            }
            return pointerExitStream;
        }
    }

    public IObservable<(ClickableCollider2D, PointerEventData)> PointerEnterStream
    {
        get
        {
            if (pointerEnterStream == null)
            {
                pointerEnterStream = new Subject<(ClickableCollider2D, PointerEventData)>();
            }
            return pointerEnterStream;
        }
    }

    // 与物品Scale有关的
    public IObservable<(ClickableCollider2D, bool)> PointerDownScaleStream
    {
        get
        {
            // Builds a new observable on every read, and reading the three getters creates their
            // subjects. Down maps to true, up and exit map to false. DistinctUntilChanged drops
            // repeats and SkipWhile drops leading falses. Example: the sequence exit, down, exit,
            // up yields true then false, because the first exit is skipped and the final up is a
            // repeated false.
            return PointerDownStream.Select(data => (this, true))
                .Merge(PointerUpStream.Select(data => (this, false)))
                .Merge(PointerExitStream.Select(data => (this, false)))
                .DistinctUntilChanged()
                .SkipWhile(value => (!value.Item2));
        }
    }

    public IObservable<bool> EnableStream
    {
        get
        {
            return enableProperty;
        }
    }

    /// <summary>
    /// Collects the handlers once, so IClickEventHandler components added after Awake are never
    /// called by OnClick.
    /// </summary>
    void Awake()
    {
        // 获取挂载在自身的感受链接脚本
        GetComponents(clickEventHandlerList);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Skipped when onPointerDown is set, so one press never fires two clicks. Non-left buttons
        // are ignored.
        if (!onPointerDown && eventData.button == PointerEventData.InputButton.Left)
        {
            OnClick();
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.name.Contains("bug边框"))
        {
            this.OnClick();
        }
    }

    void OnClick()
    {
        // Checks the MonoBehaviour enabled flag, which SetEnabled sets.
        if (enabled)
        {
            foreach (IClickEventHandler clickEventHandler in clickEventHandlerList)
            {
                clickEventHandler.OnClick();
            }

            if (unityEvent != null)
            {
                unityEvent.Invoke();
            }

            clickStream.OnNext(this);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (onPointerDown)
        {
            this.OnClick();
        }
        // The OnClick above fires for any button, while the down stream only gets left-button
        // presses.
        if (pointerDownStream != null)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                pointerDownStream.OnNext((this, eventData));
            }
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (pointerUpStream != null)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                pointerUpStream.OnNext((this, eventData));
            }
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Unlike down and up, the exit, enter and drag-end events are forwarded without a button
        // check.
        if (pointerExitStream != null)
        {
            pointerExitStream.OnNext((this, eventData));
        }
    }

    /// <summary>
    /// Left empty. Implementing IDragHandler is what lets the event system pick this object as the
    /// drag target that receives OnEndDrag.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (pointerDragEndStream != null)
        {
            pointerDragEndStream.OnNext((this, eventData));
        }
    }

    public void SetEnabled(bool _enabled) {
        // The collider is optional and is skipped when absent.
        this.enabled = _enabled;
        this.enableProperty.Value = _enabled;
        var collider = GetComponent<Collider2D>();
        if (collider) {
            collider.enabled = _enabled;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (pointerEnterStream != null)
        {
            pointerEnterStream.OnNext((this, eventData));
        }
    }
}
