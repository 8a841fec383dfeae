// Stand-in for Unity's GraphicRaycaster and Physics2DRaycaster sorting: UI hit test over Graphics and renderer sorting for 2D hits.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// UI: every enabled Graphic with raycastTarget whose RectTransform's rect, taken through its
    /// world transform as screen pixels (a Screen Space - Overlay canvas), holds the point, unless a
    /// CanvasGroup above it has blocksRaycasts off. The one drawn last (later in the hierarchy) wins.
    /// </summary>
    public static partial class PointerInput
    {
        static partial void HitUi(Vector2 screenPos, ref RaycastResult result)
        {
            Graphic best = null;
            List<int> bestOrder = null;
            foreach (Graphic graphic in Object.FindObjectsOfType<Graphic>())
            {
                if (graphic == null || !graphic.isActiveAndEnabled || !graphic.raycastTarget)
                {
                    continue;
                }
                RectTransform rectTransform = graphic.transform as RectTransform;
                if (rectTransform == null || !ScreenRectHolds(rectTransform, screenPos) || !GroupsBlock(graphic.transform))
                {
                    continue;
                }
                List<int> order = DrawOrder(graphic.transform);
                if (best == null || Compare(order, bestOrder) > 0)
                {
                    best = graphic;
                    bestOrder = order;
                }
            }
            if (best != null)
            {
                result.gameObject = best.gameObject;
                result.worldPosition = new Vector3(screenPos.x, screenPos.y, best.transform.position.z);
                result.distance = 0f;
                result.camera = null;
            }
        }

        static partial void SortingOf(GameObject go, ref int layerValue, ref int order)
        {
            Renderer renderer = go.GetComponent<Renderer>();
            if (renderer != null)
            {
                layerValue = renderer.sortingLayerID;
                order = renderer.sortingOrder;
            }
        }

        private static bool ScreenRectHolds(RectTransform rectTransform, Vector2 point)
        {
            Rect local = rectTransform.rect;
            float minX = float.MaxValue;
            float minY = float.MaxValue;
            float maxX = float.MinValue;
            float maxY = float.MinValue;
            for (int i = 0; i < 4; i++)
            {
                float x = (i & 1) == 0 ? local.xMin : local.xMax;
                float y = (i & 2) == 0 ? local.yMin : local.yMax;
                Vector3 corner = rectTransform.TransformPoint(new Vector3(x, y, 0f));
                minX = Mathf.Min(minX, corner.x);
                minY = Mathf.Min(minY, corner.y);
                maxX = Mathf.Max(maxX, corner.x);
                maxY = Mathf.Max(maxY, corner.y);
            }
            return point.x >= minX && point.x <= maxX && point.y >= minY && point.y <= maxY;
        }

        // False when an enabled CanvasGroup on the object or above it stops raycasts.
        private static bool GroupsBlock(Transform start)
        {
            for (Transform t = start; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (!group.isActiveAndEnabled)
                    {
                        continue;
                    }
                    if (!group.blocksRaycasts)
                    {
                        return false;
                    }
                    if (group.ignoreParentGroups)
                    {
                        return true;
                    }
                }
            }
            return true;
        }

        // Sibling indices from the root down, the root's place among its scene's roots first.
        private static List<int> DrawOrder(Transform t)
        {
            var order = new List<int>();
            Transform root = t;
            for (Transform p = t; p != null; p = p.parent)
            {
                order.Insert(0, p.GetSiblingIndex());
                root = p;
            }
            GameObject[] roots = root.gameObject.scene.GetRootGameObjects();
            order[0] = System.Array.IndexOf(roots, root.gameObject);
            return order;
        }

        private static int Compare(List<int> a, List<int> b)
        {
            int n = System.Math.Min(a.Count, b.Count);
            for (int i = 0; i < n; i++)
            {
                if (a[i] != b[i])
                {
                    return a[i].CompareTo(b[i]);
                }
            }
            // A child is drawn after its parent.
            return a.Count.CompareTo(b.Count);
        }
    }
}
