// Stand-in for Unity's Transform and RectTransform: hierarchy with local/world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 localPositionValue = Vector3.zero;
        internal Quaternion localRotationValue = Quaternion.identity;
        internal Vector3 localScaleValue = Vector3.one;
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get => localPositionValue;
            set => localPositionValue = value;
        }

        public Quaternion localRotation
        {
            get => localRotationValue;
            set => localRotationValue = value.normalized;
        }

        public Vector3 localScale
        {
            get => localScaleValue;
            set => localScaleValue = value;
        }

        public Vector3 localEulerAngles
        {
            get => localRotationValue.eulerAngles;
            set => localRotationValue = Quaternion.Euler(value);
        }

        public Vector3 position
        {
            get => parentT == null ? localPositionValue : parentT.TransformPoint(localPositionValue);
            set => localPositionValue = parentT == null ? value : parentT.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentT == null ? localRotationValue : parentT.rotation * localRotationValue;
            set => localRotationValue = (parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value).normalized;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        // Product of the local scales up the chain (rotations between them ignored).
        public Vector3 lossyScale => parentT == null ? localScaleValue : Vector3.Scale(parentT.lossyScale, localScaleValue);

        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 p = localPositionValue + localRotationValue * Vector3.Scale(localScaleValue, position);
            return parentT == null ? p : parentT.TransformPoint(p);
        }

        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = parentT == null ? position : parentT.InverseTransformPoint(position);
            Vector3 q = Quaternion.Inverse(localRotationValue) * (p - localPositionValue);
            return new Vector3(Divide(q.x, localScaleValue.x), Divide(q.y, localScaleValue.y), Divide(q.z, localScaleValue.z));
        }

        public Vector3 InverseTransformPoint(float x, float y, float z) => InverseTransformPoint(new Vector3(x, y, z));

        private static float Divide(float a, float b) => b == 0f ? 0f : a / b;

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;

        public void Translate(Vector3 translation) => Translate(translation, Space.Self);

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
        }

        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z), Space.Self);

        public void Translate(float x, float y, float z, Space relativeTo) => Translate(new Vector3(x, y, z), relativeTo);

        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self)
            {
                localRotation = localRotationValue * q;
            }
            else
            {
                rotation = q * rotation;
            }
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) => Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self);

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) => Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);

        public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            if (relativeTo == Space.Self)
            {
                localRotation = localRotationValue * q;
            }
            else
            {
                rotation = q * rotation;
            }
        }

        public Transform parent
        {
            get => parentT;
            set => SetParent(value, true);
        }

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == parentT)
            {
                return;
            }
            if (parent != null && parent.IsChildOf(this))
            {
                Debug.LogError("SetParent: cannot parent " + name + " under its own child " + parent.name);
                return;
            }
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = go.activeInHierarchy;
            int oldScene = root.go.sceneHandle;

            Attach(parent);
            if (parent == null)
            {
                go.sceneHandle = oldScene;
                World.MoveRootToEnd(go);
            }

            if (worldPositionStays)
            {
                position = worldPos;
                rotation = worldRot;
                Vector3 ps = parentT == null ? Vector3.one : parentT.lossyScale;
                localScaleValue = new Vector3(Divide(worldScale.x, ps.x), Divide(worldScale.y, ps.y), Divide(worldScale.z, ps.z));
            }

            bool nowActive = go.activeInHierarchy;
            if (wasActive != nowActive && !go.isAsset && !go.destroyed)
            {
                World.Cascade(go, nowActive);
            }
        }

        // Moves this transform under parent (or to the root) without touching local values or messages.
        internal void Attach(Transform parent)
        {
            if (parentT != null)
            {
                parentT.children.Remove(this);
            }
            parentT = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
        }

        public int childCount => children.Count;

        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException in this stub, where
        /// Unity throws a UnityException saying the transform child is out of bounds.
        /// </summary>
        public Transform GetChild(int index) => children[index];

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentT != null)
                {
                    t = t.parentT;
                }
                return t;
            }
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.parentT)
            {
                if (t == parent)
                {
                    return true;
                }
            }
            return false;
        }

        // Finds a descendant by a "a/b/c" path of child names (inactive children included).
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.go.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public IEnumerator GetEnumerator()
        {
            // Enumerates a copy of the child list taken when the loop starts, so reparenting or
            // removing children inside a foreach still visits every original child; Unity's
            // enumerator reads the live children by index, so in Unity children moved away during
            // the loop get skipped.
            return children.ToArray().GetEnumerator();
        }

        public int GetSiblingIndex()
        {
            return parentT != null ? parentT.children.IndexOf(this) : World.RootIndex(go);
        }

        public void SetSiblingIndex(int index)
        {
            if (parentT == null)
            {
                World.SetRootIndex(go, index);
                return;
            }
            List<Transform> list = parentT.children;
            list.Remove(this);
            if (index < 0)
            {
                index = 0;
            }
            list.Insert(index > list.Count ? list.Count : index, this);
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public void SetAsFirstSibling() => SetSiblingIndex(0);

        internal override void CopyFrom(Component source)
        {
            Transform s = (Transform)source;
            localPositionValue = s.localPositionValue;
            localRotationValue = s.localRotationValue;
            localScaleValue = s.localScaleValue;
        }
    }

    public class RectTransform : Transform
    {
        internal RectTransform()
        {
        }

        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

        // Plain: the local position's x and y (anchors are not laid out).
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPositionValue.x, localPositionValue.y);
            set => localPositionValue = new Vector3(value.x, value.y, localPositionValue.z);
        }

        /// <summary>
        /// Built from sizeDelta and pivot alone, with anchors ignored. Unity adds the parent's size
        /// times (anchorMax - anchorMin), so with stretched anchors Unity's rect differs while this
        /// one stays the size of sizeDelta. For example, sizeDelta (100, 50) and pivot (0.5, 0.5)
        /// give x -50, y -25, width 100, height 50.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

        internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            if (source is RectTransform s)
            {
                sizeDelta = s.sizeDelta;
                pivot = s.pivot;
                anchorMin = s.anchorMin;
                anchorMax = s.anchorMax;
            }
        }
    }
}
