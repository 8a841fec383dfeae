// Stand-in for the maker's customised Fungus Draggable2D: follows the pointer in world space while dragging is enabled, raises the UniRx streams the stages subscribe to, and can return to where the drag began.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Fungus
{
    public class Draggable2D : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler,
        IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField] protected bool dragEnabled = true;
        [SerializeField] protected bool returnOnCompleted = false;
        [SerializeField] protected bool returnOnCancelled = false;
        [SerializeField] protected float returnDuration = 1f;

        // Where the current or last drag began.
        protected Vector3 startingPosition;
        // Pointer world position minus the object's position at the start of the drag (z 0).
        protected Vector3 delta;
        // Set newPosition and updatePosition; the position is applied right after DoDrag and in LateUpdate.
        protected Vector3 newPosition;
        protected bool updatePosition;

        private readonly UniRx.Subject<(Draggable2D, PointerEventData)> pointerDownSubject = new UniRx.Subject<(Draggable2D, PointerEventData)>();
        private readonly UniRx.Subject<(Draggable2D, PointerEventData)> pointerUpSubject = new UniRx.Subject<(Draggable2D, PointerEventData)>();
        private readonly UniRx.Subject<(Draggable2D, PointerEventData)> pointerClickSubject = new UniRx.Subject<(Draggable2D, PointerEventData)>();
        private readonly UniRx.Subject<(Draggable2D, PointerEventData)> beginDragSubject = new UniRx.Subject<(Draggable2D, PointerEventData)>();
        private readonly UniRx.Subject<(Draggable2D, PointerEventData)> dragSubject = new UniRx.Subject<(Draggable2D, PointerEventData)>();
        private readonly UniRx.Subject<(Draggable2D, PointerEventData)> endDragSubject = new UniRx.Subject<(Draggable2D, PointerEventData)>();
        private readonly UniRx.Subject<(Draggable2D, PointerEventData)> notDraggingSubject = new UniRx.Subject<(Draggable2D, PointerEventData)>();
        private readonly UniRx.Subject<Draggable2D> updateWhileDragSubject = new UniRx.Subject<Draggable2D>();
        private readonly UniRx.Subject<bool> reallyDraggingXSubject = new UniRx.Subject<bool>();

        private bool inputEnabled = true;
        private bool dragging;
        private bool completedThisDrag;
        private PointerEventData lastEventData;
        private bool reallyDraggingX;
        private float lastX;
        private bool returning;
        private Vector3 returnFrom;
        private float returnElapsed;

        public bool DragEnabled
        {
            get { return dragEnabled; }
            set { dragEnabled = value; }
        }

        public float ReturnDuration
        {
            get { return returnDuration; }
        }

        // The stand-in's own: true between a begin-drag and its end-drag.
        public bool IsDragging
        {
            get { return dragging; }
        }

        public IObservable<(Draggable2D, PointerEventData)> PointerDownStream
        {
            get { return pointerDownSubject; }
        }

        public IObservable<(Draggable2D, PointerEventData)> PointerUpStream
        {
            get { return pointerUpSubject; }
        }

        public IObservable<(Draggable2D, PointerEventData)> PointerClickStream
        {
            get { return pointerClickSubject; }
        }

        public IObservable<(Draggable2D, PointerEventData)> BeginDragStream
        {
            get { return beginDragSubject; }
        }

        public IObservable<(Draggable2D, PointerEventData)> DragStream
        {
            get { return dragSubject; }
        }

        public IObservable<(Draggable2D, PointerEventData)> EndDragStream
        {
            get { return endDragSubject; }
        }

        // Raised when a drag ends, after EndDragStream.
        public IObservable<(Draggable2D, PointerEventData)> NotDraggingStream
        {
            get { return notDraggingSubject; }
        }

        // Raised every frame (LateUpdate) while a drag is on.
        public IObservable<Draggable2D> UpdateWhileDragStream
        {
            get { return updateWhileDragSubject; }
        }

        // true when a drag starts moving the object along x in a frame, false when it stops or the drag ends.
        public IObservable<bool> IsReallyDraggingXStream
        {
            get { return reallyDraggingXSubject; }
        }

        // Switches all pointer input (streams and dragging) on or off.
        public void SetEnabled(bool enabled)
        {
            inputEnabled = enabled;
            dragEnabled = enabled;
        }

        // The stand-in's own: moves back to where the last drag began over ReturnDuration.
        public void ReturnToStart()
        {
            returning = true;
            returnFrom = transform.position;
            returnElapsed = 0f;
        }

        // The stand-in's own: called by a DraggableTarget that accepted this drag.
        internal void MarkCompleted()
        {
            completedThisDrag = true;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (AcceptsInput())
            {
                pointerDownSubject.OnNext((this, eventData));
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (AcceptsInput())
            {
                pointerUpSubject.OnNext((this, eventData));
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (AcceptsInput())
            {
                pointerClickSubject.OnNext((this, eventData));
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (!AcceptsInput() || !dragEnabled)
            {
                return;
            }
            dragging = true;
            completedThisDrag = false;
            returning = false;
            lastEventData = eventData;
            lastX = transform.position.x;
            DoBeginDrag();
            beginDragSubject.OnNext((this, eventData));
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!dragging)
            {
                return;
            }
            lastEventData = eventData;
            if (!dragEnabled || !isActiveAndEnabled)
            {
                return;
            }
            DoDrag();
            ApplyPosition();
            dragSubject.OnNext((this, eventData));
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (!dragging)
            {
                return;
            }
            dragging = false;
            lastEventData = eventData;
            DoEndDrag();
            endDragSubject.OnNext((this, eventData));
            notDraggingSubject.OnNext((this, eventData));
            SetReallyDraggingX(false);
            if (completedThisDrag ? returnOnCompleted : returnOnCancelled)
            {
                ReturnToStart();
            }
        }

        protected virtual void DoBeginDrag()
        {
            startingPosition = transform.position;
            // Where the press was, so the object keeps the point that was grabbed under the pointer.
            Vector3 pointer = lastEventData != null ? ScreenToWorld(lastEventData.pressPosition) : transform.position;
            delta = new Vector3(pointer.x - startingPosition.x, pointer.y - startingPosition.y, 0f);
        }

        protected virtual void DoDrag()
        {
            if (!dragEnabled)
            {
                return;
            }
            Vector3 pointer = PointerWorldPosition();
            newPosition = new Vector3(pointer.x - delta.x, pointer.y - delta.y, transform.position.z);
            updatePosition = true;
        }

        protected virtual void DoEndDrag()
        {
        }

        // The pointer in world space, through the camera that saw the press (else the main camera).
        protected Vector3 PointerWorldPosition()
        {
            if (lastEventData == null)
            {
                return transform.position;
            }
            return ScreenToWorld(lastEventData.position);
        }

        private Vector3 ScreenToWorld(Vector2 screen)
        {
            Camera cam = lastEventData.pressEventCamera;
            if (cam == null)
            {
                cam = Camera.main;
            }
            if (cam == null)
            {
                return new Vector3(screen.x, screen.y, transform.position.z);
            }
            float depth = transform.position.z - cam.transform.position.z;
            Vector3 world = cam.ScreenToWorldPoint(new Vector3(screen.x, screen.y, depth));
            return new Vector3(world.x, world.y, transform.position.z);
        }

        private bool AcceptsInput()
        {
            return inputEnabled && isActiveAndEnabled;
        }

        private void ApplyPosition()
        {
            if (!updatePosition)
            {
                return;
            }
            updatePosition = false;
            SetWorldPosition(newPosition);
        }

        // A TransWorldPos on the object (the game's position setter with its adjusters, e.g. clamps) gets
        // the position; otherwise the transform does.
        private void SetWorldPosition(Vector3 position)
        {
            foreach (Component component in GetComponents<Component>())
            {
                if (component != null && component.GetType().Name == "TransWorldPos")
                {
                    PropertyInfo value = component.GetType().GetProperty("Value", BindingFlags.Public | BindingFlags.Instance);
                    if (value != null && value.PropertyType == typeof(Vector3) && value.CanWrite)
                    {
                        value.SetValue(component, position);
                        return;
                    }
                }
            }
            transform.position = position;
        }

        private void SetReallyDraggingX(bool value)
        {
            if (reallyDraggingX != value)
            {
                reallyDraggingX = value;
                reallyDraggingXSubject.OnNext(value);
            }
        }

        private void LateUpdate()
        {
            if (returning)
            {
                returnElapsed += Time.deltaTime;
                float t = returnDuration <= 0f ? 1f : Mathf.Clamp01(returnElapsed / returnDuration);
                SetWorldPosition(Vector3.Lerp(returnFrom, startingPosition, t));
                if (t >= 1f)
                {
                    returning = false;
                }
            }
            ApplyPosition();
            if (dragging)
            {
                updateWhileDragSubject.OnNext(this);
                float x = transform.position.x;
                SetReallyDraggingX(Mathf.Abs(x - lastX) > 0.0001f);
                lastX = x;
            }
        }

        private void OnDisable()
        {
            if (dragging)
            {
                dragging = false;
                notDraggingSubject.OnNext((this, lastEventData));
                SetReallyDraggingX(false);
            }
        }
    }
}
