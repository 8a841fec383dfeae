// Stand-in for the maker's Fungus addition Draggable2DReturnWhenEndDrag: added beside a Draggable2D, it sends it back to where each drag began when the drag ends.
using System;
using UnityEngine;

namespace Fungus
{
    public class Draggable2DReturnWhenEndDrag : MonoBehaviour
    {
        private IDisposable subscription;

        private void Awake()
        {
            Draggable2D draggable = GetComponent<Draggable2D>();
            if (draggable == null)
            {
                Debug.LogWarning("Draggable2DReturnWhenEndDrag on " + name + " has no Draggable2D");
                return;
            }
            subscription = ObservableExtensions.Subscribe(draggable.EndDragStream, data =>
            {
                if (isActiveAndEnabled)
                {
                    data.Item1.ReturnToStart();
                }
            });
        }

        private void OnDestroy()
        {
            subscription?.Dispose();
        }
    }
}
