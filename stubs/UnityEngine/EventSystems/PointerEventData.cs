// Stand-in for Unity's BaseEventData, PointerEventData, RaycastResult and EventSystem (data only; dispatch is PointerInput).
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        private static EventSystem currentSystem;

        public static EventSystem current
        {
            get { return currentSystem; }
            set { currentSystem = value; }
        }

        private void OnEnable()
        {
            if (currentSystem == null)
            {
                currentSystem = this;
            }
        }

        private void OnDisable()
        {
            if (currentSystem == this)
            {
                currentSystem = null;
            }
        }
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is ignored in this stub, whereas Unity's BaseEventData keeps
        /// it and reaches the current input module and selected object through it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public float distance;
        public int sortingOrder;
        public Vector3 worldPosition;
        public Vector2 screenPosition;

        // The camera that saw the hit (null for screen-space UI); Unity keeps a raycaster module here.
        internal Camera camera;

        public bool isValid
        {
            get { return gameObject != null; }
        }

        public void Clear()
        {
            this = default(RaycastResult);
        }
    }

    /// <summary>
    /// Unity's class also carries the hovered list, scrollDelta and other members that this stub
    /// leaves out.
    /// </summary>
    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
            pointerId = -1;
            useDragThreshold = true;
        }

        public InputButton button { get; set; }
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject rawPointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public bool eligibleForClick { get; set; }
        public bool dragging { get; set; }
        public bool useDragThreshold { get; set; }
        public int clickCount { get; set; }
        public float clickTime { get; set; }

        public Camera enterEventCamera
        {
            get { return pointerCurrentRaycast.camera; }
        }

        public Camera pressEventCamera
        {
            get { return pointerPressRaycast.camera; }
        }

        public override string ToString()
        {
            return "button " + button + ", position " + position + ", delta " + delta + ", enter " + pointerEnter
                + ", press " + pointerPress + ", drag " + pointerDrag + ", dragging " + dragging;
        }
    }
}
