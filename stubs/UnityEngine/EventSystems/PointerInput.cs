// Stand-in for Unity's EventSystem + input module + raycasters: the stand-in's own pointer dispatcher, driven by Input's mouse state.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Each frame (PlayerLoop.EarlyUpdateHook, right after Input latches the mouse) the point under
    /// Input.mousePosition is hit-tested: screen-space UI first, then 2D colliders through the cameras
    /// whose viewport holds the point (highest depth first). Enter/exit, down, begin-drag/drag, up,
    /// click and end-drag go to the IPointer*/I*Drag handlers of the hit object or its first parent
    /// that has one, as Unity's input module does. Press/Move/Release/Click/Drag queue mouse changes
    /// through Input, so they take effect from the next frame on.
    /// </summary>
    public static partial class PointerInput
    {
        // Unity's EventSystem default: pixels the pointer must move while pressed before a drag begins.
        internal const float DragThreshold = 10f;
        // Two presses on the same object within this time count up clickCount.
        private const float DoubleClickTime = 0.3f;

        private static readonly PointerEventData[] buttons = new PointerEventData[3];
        private static readonly List<GameObject> hovered = new List<GameObject>();
        private static Vector2 lastPosition;
        private static bool hasLastPosition;

        // Subscribes to the loop's hooks when the stand-in assembly loads.
#pragma warning disable CA2255
        [ModuleInitializer]
#pragma warning restore CA2255
        internal static void Hook()
        {
            PlayerLoop.ResetHook += Clear;
        }

        // ---- stand-in's own: drive the pointer (each call queues through Input for the next frame) ----

        public static void Press(Vector2 screenPos, int button = 0)
        {
            Input.SetMousePosition(screenPos);
            Input.PressMouse(button);
        }

        public static void Move(Vector2 screenPos)
        {
            Input.SetMousePosition(screenPos);
        }

        public static void Release(Vector2 screenPos, int button = 0)
        {
            Input.SetMousePosition(screenPos);
            Input.ReleaseMouse(button);
        }

        /// <summary>Press in the next frame, release in the frame after, at one point.</summary>
        public static void Click(Vector2 screenPos, int button = 0)
        {
            Press(screenPos, button);
            Input.ReleaseMouse(button);
        }

        /// <summary>Press at from, move in `steps` frames to to, release there.</summary>
        public static void Drag(Vector2 from, Vector2 to, int steps = 4, int button = 0)
        {
            Press(from, button);
            steps = Math.Max(1, steps);
            for (int i = 1; i <= steps; i++)
            {
                Move(Vector2.Lerp(from, to, (float)i / steps));
            }
            Input.ReleaseMouse(button);
        }

        /// <summary>What the pointer would hit at a screen point now (UI first, then 2D colliders).</summary>
        public static RaycastResult Raycast(Vector2 screenPos)
        {
            RaycastResult result = default(RaycastResult);
            HitUi(screenPos, ref result);
            if (!result.isValid)
            {
                HitColliders(screenPos, ref result);
            }
            result.screenPosition = screenPos;
            return result;
        }

        // ---- the frame ----

        internal static void Process()
        {
            Vector3 mouse = Input.mousePosition;
            Vector2 position = new Vector2(mouse.x, mouse.y);
            Vector2 delta = hasLastPosition ? position - lastPosition : Vector2.zero;
            lastPosition = position;
            hasLastPosition = true;

            RaycastResult hit = Raycast(position);

            for (int b = 0; b < buttons.Length; b++)
            {
                if (buttons[b] == null)
                {
                    buttons[b] = new PointerEventData(EventSystem.current);
                    buttons[b].button = (PointerEventData.InputButton)b;
                    buttons[b].pointerId = -1 - b;
                }
                PointerEventData data = buttons[b];
                data.position = position;
                data.delta = delta;
                data.pointerCurrentRaycast = hit;
            }

            HandleHover(buttons[0], hit.gameObject);

            for (int b = 0; b < buttons.Length; b++)
            {
                PointerEventData data = buttons[b];
                data.pointerEnter = buttons[0].pointerEnter;
                if (Input.GetMouseButtonDown(b))
                {
                    HandlePress(data, hit);
                }
                HandleDrag(data, Input.GetMouseButton(b) || Input.GetMouseButtonUp(b));
                if (Input.GetMouseButtonUp(b))
                {
                    HandleRelease(data, hit);
                }
            }
        }

        private static void HandleHover(PointerEventData data, GameObject target)
        {
            GameObject current = data.pointerEnter;
            if (current == target)
            {
                return;
            }

            var newChain = new List<GameObject>();
            for (Transform t = target != null ? target.transform : null; t != null; t = t.parent)
            {
                newChain.Add(t.gameObject);
            }

            // Exit every hovered object that is not in the new chain (deepest first), enter the new
            // ones that were not hovered (outermost first), as Unity does below the common parent.
            for (int i = 0; i < hovered.Count; i++)
            {
                GameObject old = hovered[i];
                if (old != null && !newChain.Contains(old))
                {
                    Execute<IPointerExitHandler>(old, data, h => h.OnPointerExit(data));
                }
            }
            data.pointerEnter = target;
            for (int i = newChain.Count - 1; i >= 0; i--)
            {
                if (!hovered.Contains(newChain[i]))
                {
                    Execute<IPointerEnterHandler>(newChain[i], data, h => h.OnPointerEnter(data));
                }
            }
            hovered.Clear();
            hovered.AddRange(newChain);
        }

        private static void HandlePress(PointerEventData data, RaycastResult hit)
        {
            GameObject hitObject = hit.gameObject;
            data.eligibleForClick = true;
            data.delta = Vector2.zero;
            data.dragging = false;
            data.pressPosition = data.position;
            data.pointerPressRaycast = hit;

            GameObject pressed = ExecuteHierarchy<IPointerDownHandler>(hitObject, data, h => h.OnPointerDown(data));
            if (pressed == null)
            {
                pressed = GetEventHandler<IPointerClickHandler>(hitObject);
            }

            float now = Time.unscaledTime;
            if (pressed != null && pressed == data.pointerPress && now - data.clickTime < DoubleClickTime)
            {
                data.clickCount++;
            }
            else
            {
                data.clickCount = 1;
            }
            data.clickTime = now;

            data.pointerPress = pressed;
            data.rawPointerPress = hitObject;
            data.pointerDrag = GetEventHandler<IDragHandler>(hitObject);
        }

        private static void HandleDrag(PointerEventData data, bool held)
        {
            if (!held || data.pointerDrag == null)
            {
                return;
            }
            if (!data.dragging)
            {
                bool far = (data.position - data.pressPosition).sqrMagnitude >= DragThreshold * DragThreshold;
                if (!data.useDragThreshold || far)
                {
                    if (data.useDragThreshold || data.delta.sqrMagnitude > 0f)
                    {
                        Execute<IBeginDragHandler>(data.pointerDrag, data, h => h.OnBeginDrag(data));
                        data.dragging = true;
                        if (data.pointerPress != data.pointerDrag)
                        {
                            Execute<IPointerUpHandler>(data.pointerPress, data, h => h.OnPointerUp(data));
                            data.eligibleForClick = false;
                            data.pointerPress = null;
                            data.rawPointerPress = null;
                        }
                    }
                }
            }
            if (data.dragging && data.delta.sqrMagnitude > 0f)
            {
                Execute<IDragHandler>(data.pointerDrag, data, h => h.OnDrag(data));
            }
        }

        private static void HandleRelease(PointerEventData data, RaycastResult hit)
        {
            Execute<IPointerUpHandler>(data.pointerPress, data, h => h.OnPointerUp(data));

            GameObject clickHandler = GetEventHandler<IPointerClickHandler>(hit.gameObject);
            if (data.pointerPress != null && data.pointerPress == clickHandler && data.eligibleForClick)
            {
                Execute<IPointerClickHandler>(data.pointerPress, data, h => h.OnPointerClick(data));
            }
            if (data.pointerDrag != null && data.dragging)
            {
                Execute<IEndDragHandler>(data.pointerDrag, data, h => h.OnEndDrag(data));
            }

            data.eligibleForClick = false;
            data.pointerPress = null;
            data.rawPointerPress = null;
            data.dragging = false;
            data.pointerDrag = null;
        }

        // ---- handler lookup and calls (Unity's ExecuteEvents) ----

        private static bool HasHandler<T>(GameObject go) where T : class, IEventSystemHandler
        {
            if (go == null || !go.activeInHierarchy)
            {
                return false;
            }
            foreach (T handler in go.GetComponents<T>())
            {
                if (ShouldSend(handler))
                {
                    return true;
                }
            }
            return false;
        }

        private static bool ShouldSend(object handler)
        {
            Behaviour behaviour = handler as Behaviour;
            if (behaviour != null)
            {
                return behaviour.isActiveAndEnabled;
            }
            Component component = handler as Component;
            return component != null;
        }

        /// <summary>The object itself or its first parent having an active handler of T.</summary>
        internal static GameObject GetEventHandler<T>(GameObject go) where T : class, IEventSystemHandler
        {
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
            {
                if (HasHandler<T>(t.gameObject))
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        private static GameObject ExecuteHierarchy<T>(GameObject go, PointerEventData data, Action<T> call) where T : class, IEventSystemHandler
        {
            GameObject target = GetEventHandler<T>(go);
            if (target != null)
            {
                Execute(target, data, call);
            }
            return target;
        }

        private static void Execute<T>(GameObject go, PointerEventData data, Action<T> call) where T : class, IEventSystemHandler
        {
            if (go == null || !go.activeInHierarchy)
            {
                return;
            }
            foreach (T handler in go.GetComponents<T>())
            {
                if (!ShouldSend(handler))
                {
                    continue;
                }
                try
                {
                    call(handler);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        // ---- hit testing ----

        /// <summary>Screen-space UI hit test; filled in by the UI part when the UI stand-in is present.</summary>
        static partial void HitUi(Vector2 screenPos, ref RaycastResult result);

        /// <summary>Sorting layer value and order of a hit object's renderer, where the renderer stand-in is present.</summary>
        static partial void SortingOf(GameObject go, ref int layerValue, ref int order);

        private static void HitColliders(Vector2 screenPos, ref RaycastResult result)
        {
            List<Camera> cameras = Camera.EnabledCameras();
            // Highest depth is drawn last, so it is on top; stable for equal depths.
            var ordered = new List<Camera>(cameras);
            ordered.Sort((a, b) => b.depth.CompareTo(a.depth));
            foreach (Camera cam in ordered)
            {
                if (cam.targetTexture != null || !cam.pixelRect.Contains(screenPos))
                {
                    continue;
                }
                Vector3 world = cam.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0f));
                Collider2D[] colliders = Physics2D.OverlapPointAll(new Vector2(world.x, world.y));
                Collider2D best = null;
                int bestLayer = 0;
                int bestOrder = 0;
                float bestDistance = 0f;
                foreach (Collider2D collider in colliders)
                {
                    int layerValue = 0;
                    int order = 0;
                    SortingOf(collider.gameObject, ref layerValue, ref order);
                    float distance = collider.transform.position.z - cam.transform.position.z;
                    bool better = best == null
                        || layerValue > bestLayer
                        || (layerValue == bestLayer && order > bestOrder)
                        || (layerValue == bestLayer && order == bestOrder && distance < bestDistance);
                    if (better)
                    {
                        best = collider;
                        bestLayer = layerValue;
                        bestOrder = order;
                        bestDistance = distance;
                    }
                }
                if (best != null)
                {
                    result.gameObject = best.gameObject;
                    result.distance = bestDistance;
                    result.sortingOrder = bestOrder;
                    result.worldPosition = new Vector3(world.x, world.y, best.transform.position.z);
                    result.camera = cam;
                    return;
                }
            }
        }

        internal static void Clear()
        {
            for (int b = 0; b < buttons.Length; b++)
            {
                buttons[b] = null;
            }
            hovered.Clear();
            hasLastPosition = false;
            lastPosition = Vector2.zero;
        }
    }
}
