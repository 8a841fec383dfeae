// Stand-in for the maker's customised Fungus DraggableTarget and IDragCompleted: a drop target that completes when its draggable's drag ends over it.
using System;
using UnityEngine;

namespace Fungus
{
    // The drag-completed handler passed on with a completion; the stand-in has no handlers and passes null.
    public interface IDragCompleted
    {
    }

    public class DraggableTarget : MonoBehaviour
    {
        // The draggable this target accepts (set in the scene, before Awake).
        public Draggable2D draggable2D;

        private readonly UniRx.Subject<UniRx.Unit> dragCompletedSubject = new UniRx.Subject<UniRx.Unit>();

        public IObservable<UniRx.Unit> OnDragCompletedStream
        {
            get { return dragCompletedSubject; }
        }

        protected virtual void Awake()
        {
            if (draggable2D == null)
            {
                Debug.LogWarning("DraggableTarget " + name + " has no draggable2D");
                return;
            }
            ObservableExtensions.Subscribe(draggable2D.EndDragStream, data =>
            {
                if (isActiveAndEnabled && IsOverTarget())
                {
                    ExecuteOnComplete(data.Item1, null);
                }
            });
        }

        // Whether the draggable sits over this target now: its position inside this object's 2D collider,
        // or, without a collider, within half a unit of this object's position.
        public virtual bool IsOverTarget()
        {
            if (draggable2D == null)
            {
                return false;
            }
            Vector2 point = draggable2D.transform.position;
            Collider2D area = GetComponent<Collider2D>();
            if (area != null)
            {
                return area.OverlapPoint(point);
            }
            return Vector2.Distance(point, transform.position) <= 0.5f;
        }

        protected virtual void ExecuteOnComplete(Draggable2D draggable2D, IDragCompleted dragCompleted)
        {
            draggable2D.MarkCompleted();
            dragCompletedSubject.OnNext(UniRx.Unit.Default);
        }
    }
}
