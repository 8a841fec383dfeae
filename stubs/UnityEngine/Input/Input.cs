// Stand-in for Unity's Input: key, mouse and axis state that the host or a test sets for the next frame.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Input
    {
        // One queued change: a key or mouse button going down/up, a mouse move, or a scroll.
        private enum ChangeKind
        {
            KeyDown,
            KeyUp,
            MouseDown,
            MouseUp,
            MouseMove,
            Scroll
        }

        private struct Change
        {
            public ChangeKind Kind;
            public int Code;
            public Vector3 Position;
            public float Amount;
        }

        private static readonly List<Change> queue = new List<Change>();
        private static readonly HashSet<int> heldKeys = new HashSet<int>();
        private static readonly HashSet<int> downKeys = new HashSet<int>();
        private static readonly HashSet<int> upKeys = new HashSet<int>();
        private static readonly bool[] heldMouse = new bool[3];
        private static readonly bool[] downMouse = new bool[3];
        private static readonly bool[] upMouse = new bool[3];
        private static Vector3 position;
        private static Vector3 lastPosition;
        private static float scroll;

        // Subscribes to the loop's hooks when the stand-in assembly loads.
#pragma warning disable CA2255
        [ModuleInitializer]
#pragma warning restore CA2255
        internal static void Hook()
        {
            PlayerLoop.EarlyUpdateHook += EarlyUpdate;
            PlayerLoop.ResetHook += Clear;
        }

        // Latch first, so the pointer dispatch of this frame sees this frame's mouse.
        private static void EarlyUpdate()
        {
            Latch();
            EventSystems.PointerInput.Process();
        }

        // ---- stand-in's own: the host and tests drive input with these (applied at the next frame) ----

        public static void PressKey(KeyCode key)
        {
            queue.Add(new Change { Kind = ChangeKind.KeyDown, Code = (int)key });
        }

        public static void ReleaseKey(KeyCode key)
        {
            queue.Add(new Change { Kind = ChangeKind.KeyUp, Code = (int)key });
        }

        /// <summary>Press then release: down in the next frame, up in the frame after.</summary>
        public static void TapKey(KeyCode key)
        {
            PressKey(key);
            ReleaseKey(key);
        }

        public static void SetMousePosition(Vector3 screenPosition)
        {
            queue.Add(new Change { Kind = ChangeKind.MouseMove, Position = screenPosition });
        }

        public static void PressMouse(int button)
        {
            queue.Add(new Change { Kind = ChangeKind.MouseDown, Code = button });
        }

        public static void ReleaseMouse(int button)
        {
            queue.Add(new Change { Kind = ChangeKind.MouseUp, Code = button });
        }

        /// <summary>A wheel movement seen as the "Mouse ScrollWheel" axis for one frame.</summary>
        public static void Scroll(float amount)
        {
            queue.Add(new Change { Kind = ChangeKind.Scroll, Amount = amount });
        }

        // ---- Unity's members ----

        public static Vector3 mousePosition
        {
            get { return position; }
        }

        public static bool GetKey(KeyCode key)
        {
            return heldKeys.Contains((int)key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return downKeys.Contains((int)key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return upKeys.Contains((int)key);
        }

        public static bool GetMouseButton(int button)
        {
            return button >= 0 && button < heldMouse.Length && heldMouse[button];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button >= 0 && button < downMouse.Length && downMouse[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button >= 0 && button < upMouse.Length && upMouse[button];
        }

        /// <summary>
        /// Returns the raw value with no smoothing, unlike Unity, where GetAxis eases a keyboard
        /// axis toward its target at the gravity and sensitivity set in the Input Manager.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            return GetAxisRaw(axisName);
        }

        public static float GetAxisRaw(string axisName)
        {
            switch (axisName)
            {
                // Only keys feed these two axes here, while Unity's default Input Manager also
                // defines a joystick entry under the same name.
                case "Horizontal":
                    return KeyAxis(KeyCode.A, KeyCode.LeftArrow, KeyCode.D, KeyCode.RightArrow);
                case "Vertical":
                    return KeyAxis(KeyCode.S, KeyCode.DownArrow, KeyCode.W, KeyCode.UpArrow);
                case "Mouse ScrollWheel":
                    return scroll;
                case "Mouse X":
                    return position.x - lastPosition.x;
                case "Mouse Y":
                    return position.y - lastPosition.y;
                // An axis name not listed here gives 0, unlike Unity, which throws an
                // ArgumentException for an axis that is not set up.
                default:
                    return 0f;
            }
        }

        public static bool GetButtonDown(string buttonName)
        {
            return AnyOf(buttonName, downKeys, downMouse);
        }

        public static bool GetButton(string buttonName)
        {
            return AnyOf(buttonName, heldKeys, heldMouse);
        }

        public static bool GetButtonUp(string buttonName)
        {
            return AnyOf(buttonName, upKeys, upMouse);
        }

        // ---- internals ----

        private static float KeyAxis(KeyCode negA, KeyCode negB, KeyCode posA, KeyCode posB)
        {
            float value = 0f;
            if (GetKey(negA) || GetKey(negB))
            {
                value -= 1f;
            }
            if (GetKey(posA) || GetKey(posB))
            {
                value += 1f;
            }
            return value;
        }

        private static bool AnyOf(string buttonName, HashSet<int> keys, bool[] mouse)
        {
            switch (buttonName)
            {
                case "Submit":
                    return keys.Contains((int)KeyCode.Return) || keys.Contains((int)KeyCode.KeypadEnter) || keys.Contains((int)KeyCode.Space);
                case "Cancel":
                    return keys.Contains((int)KeyCode.Escape);
                case "Jump":
                    return keys.Contains((int)KeyCode.Space);
                case "Fire1":
                    return keys.Contains((int)KeyCode.LeftControl) || mouse[0];
                case "Fire2":
                    return keys.Contains((int)KeyCode.LeftAlt) || mouse[1];
                case "Fire3":
                    return keys.Contains((int)KeyCode.LeftShift) || mouse[2];
                // A button name not listed here gives false, unlike Unity, which throws an
                // ArgumentException for a button that is not set up.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Frame start: applies the queued changes in order. A key or button changes at most once a
        /// frame and the mouse moves at most once; a second change waits for the next frame (with
        /// everything after it), so a press and release queued together give Down in one frame and
        /// Up in the next.
        /// </summary>
        internal static void Latch()
        {
            downKeys.Clear();
            upKeys.Clear();
            Array.Clear(downMouse, 0, downMouse.Length);
            Array.Clear(upMouse, 0, upMouse.Length);
            lastPosition = position;
            scroll = 0f;

            var changedKeys = new HashSet<int>();
            var changedMouse = new bool[3];
            bool scrolled = false;
            bool moved = false;
            int used = 0;
            for (; used < queue.Count; used++)
            {
                Change change = queue[used];
                bool stop = false;
                switch (change.Kind)
                {
                    case ChangeKind.KeyDown:
                    case ChangeKind.KeyUp:
                        if (!changedKeys.Add(change.Code))
                        {
                            stop = true;
                            break;
                        }
                        if (change.Kind == ChangeKind.KeyDown)
                        {
                            if (heldKeys.Add(change.Code))
                            {
                                downKeys.Add(change.Code);
                            }
                        }
                        else if (heldKeys.Remove(change.Code))
                        {
                            upKeys.Add(change.Code);
                        }
                        break;
                    case ChangeKind.MouseDown:
                    case ChangeKind.MouseUp:
                        if (change.Code < 0 || change.Code >= heldMouse.Length)
                        {
                            break;
                        }
                        if (changedMouse[change.Code])
                        {
                            stop = true;
                            break;
                        }
                        changedMouse[change.Code] = true;
                        bool down = change.Kind == ChangeKind.MouseDown;
                        if (heldMouse[change.Code] != down)
                        {
                            heldMouse[change.Code] = down;
                            if (down)
                            {
                                downMouse[change.Code] = true;
                            }
                            else
                            {
                                upMouse[change.Code] = true;
                            }
                        }
                        break;
                    case ChangeKind.MouseMove:
                        // One move a frame, and a move after a button change waits for the next frame,
                        // so a press lands where it was aimed and each queued move is seen by a frame.
                        if (moved || changedMouse[0] || changedMouse[1] || changedMouse[2])
                        {
                            stop = true;
                            break;
                        }
                        moved = true;
                        position = change.Position;
                        break;
                    case ChangeKind.Scroll:
                        if (scrolled)
                        {
                            stop = true;
                            break;
                        }
                        scrolled = true;
                        scroll = change.Amount;
                        break;
                }
                if (stop)
                {
                    break;
                }
            }
            queue.RemoveRange(0, used);
        }

        internal static void Clear()
        {
            queue.Clear();
            heldKeys.Clear();
            downKeys.Clear();
            upKeys.Clear();
            Array.Clear(heldMouse, 0, heldMouse.Length);
            Array.Clear(downMouse, 0, downMouse.Length);
            Array.Clear(upMouse, 0, upMouse.Length);
            position = Vector3.zero;
            lastPosition = Vector3.zero;
            scroll = 0f;
        }
    }
}
