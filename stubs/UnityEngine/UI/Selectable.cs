// Stand-in for Unity UI's Selectable and Button: Button implements IPointerClickHandler and fires onClick for a
// left click while it is active, enabled and interactable (and no CanvasGroup above it blocks interaction).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;

        // Interactable here and in every CanvasGroup above it (up to one that ignores its parents).
        public virtual bool IsInteractable()
        {
            if (!interactable)
            {
                return false;
            }
            Transform t = transform;
            while (t != null)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled)
                {
                    if (!group.interactable)
                    {
                        return false;
                    }
                    if (group.ignoreParentGroups)
                    {
                        break;
                    }
                }
                t = t.parent;
            }
            return true;
        }

        internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            if (source is Selectable other)
            {
                interactable = other.interactable;
            }
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent clicked = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return clicked; }
            set { clicked = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            if (!isActiveAndEnabled || !IsInteractable())
            {
                return;
            }
            clicked.Invoke();
        }
    }
}
