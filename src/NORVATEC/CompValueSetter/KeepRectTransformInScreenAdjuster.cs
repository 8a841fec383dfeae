/*
 * Keeps a UI element inside its canvas by passing candidate anchored positions through
 * KeepSmallRectInBigRect. The area's size is the parent CanvasScaler's reference resolution and
 * its centre is that scaler's transform position. The static helper finds the small rect's extents
 * from its pivot and size and tests each edge against the padded area. It then moves the target so
 * any overflowing edge sits on the boundary. KeepTransRectInAreaAdjuster reuses the helper for
 * world positions.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NORVATEC.CompValueSetter
{
    public class KeepRectTransformInScreenAdjuster : CompValueAdjuster<Vector2>
    {
        public override int Priority => 100;

        /// <summary>
        /// describe how far the rt should keep from the edge
        /// </summary>
        public RectOffset padding;
        private RectTransform rectTrans;
        private CanvasScaler canvasScaler;
        private Vector2 screenSize;
        private Vector2 screenPos;
        private Vector4 screenRectVec;
        private Vector4 paddingVec;

        private void Awake()
        {
            rectTrans = GetComponent<RectTransform>();
            // Area size and centre are captured only here, so later canvas changes are not seen,
            // and without a CanvasScaler Adjust returns its input unchanged.
            canvasScaler = GetComponentInParent<CanvasScaler>();
            if (canvasScaler != null)
            {
                screenSize = canvasScaler.referenceResolution;
                screenPos = canvasScaler.transform.position;
            }
        }

        public override Vector2 Adjust(Vector2 _value)
        {
            if (rectTrans == null || canvasScaler == null)
                return _value;

            return KeepSmallRectInBigRect(
                _targetPos: _value,
                origSmallRect: (rectTrans.anchoredPosition, rectTrans.sizeDelta, rectTrans.pivot),
                bigRect: (screenPos, screenSize),
                padding: (padding.left, padding.right, padding.top, padding.bottom));
        }

        /// <summary>
        /// keep one small rect in big rect
        /// </summary>
        public static Vector2 KeepSmallRectInBigRect(
            Vector2 _targetPos,
            (Vector2 pos, Vector2 size, Vector2 pivot) origSmallRect,
            (Vector2 pos, Vector2 size) bigRect,
            (float left, float right, float top, float bottom) padding)
        {
            var smallSize = origSmallRect.size;
            // Extents run from the pivot to each edge. Size (20,10) with pivot (0.5,0.5) gives
            // (10,5) both ways, while pivot (0,0) gives right-up (20,10) and left-down (0,0).
            var rightUpExtent = (Vector2.one - origSmallRect.pivot) * smallSize;
            var leftDownExtent = origSmallRect.pivot * smallSize;
            float x = _targetPos.x;
            float y = _targetPos.y;
            Vector2 rt = _targetPos + rightUpExtent;
            Vector2 lb = _targetPos - leftDownExtent;
            bool canReturn = false;
            bool isHorizontalAdjusted = false;
            bool isVerticalAdjusted = false;

            // The big rect's pos is its centre, so pos (0,0) with size (100,100) gives corners
            // (-50,-50) and (50,50).
            Vector2 bigTopRight = bigRect.pos + bigRect.size / 2;
            Vector2 bigOrigin = bigRect.pos - bigRect.size / 2;
            //x
            float bigMaxX = bigTopRight.x - padding.right;
            // Both edge tests use the unadjusted rt and lb. With the corners above, zero padding,
            // extents (10,5) and target (45,0), rt.x is 55, so x becomes 40.
            if (rt.x > bigMaxX)
            {
                canReturn = true;
                isHorizontalAdjusted = true;
                // 右侧超出: 将目标位置向左移动 需要移动的距离 = 目标点右侧边缘 - 目标点最大x值
                x = bigMaxX - rightUpExtent.x;
            }
            if (lb.x < bigOrigin.x + padding.left)
            {
                canReturn = true;
                // 左侧超出: 将目标位置向右移动 需要移动的距离 = 目标点最小x值 - 目标点左侧边缘
                float temp = bigOrigin.x + leftDownExtent.x + padding.left;
                // When the small rect is wider than the padded area, both edges overflow and the
                // two corrections are averaged, which centres it. For example, width 120 and
                // target x 0 give -10 and 10, so x ends at 0.
                if (isHorizontalAdjusted)
                {
                    //only when horizontal has been adjusted, adjust horizontal avg
                    x = (temp + x) / 2;
                }
                else
                {
                    x = temp;
                }
            }

            if (rt.y > bigTopRight.y - padding.top)
            {
                canReturn = true;
                isVerticalAdjusted = true;
                // 上侧超出: 将目标位置向下移动 需要移动的距离 = 目标点上侧边缘 - 目标点最大y值
                y = bigTopRight.y - rightUpExtent.y - padding.top;
            }
            if (lb.y < bigOrigin.y + padding.bottom)
            {
                canReturn = true;
                // 下侧超出: 将目标位置向上移动 需要移动的距离 = 目标点最小y值 - 目标点下侧边缘
                float temp = bigOrigin.y + leftDownExtent.y + padding.bottom;
                if (isVerticalAdjusted)
                {
                    y = (temp + y) / 2;
                }
                else
                {
                    y = temp;
                }
            }


            if (canReturn)
            {
                // 面板超出屏幕范围，以此计算调整位置
                return new Vector2(x, y);
            }
            return _targetPos;
        }
    }
}
