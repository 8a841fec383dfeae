using UnityEngine;

namespace NORVATEC.CompValueSetter
{
    /// <summary>
    /// Keeps a world-space rect of the given size, centred on its pivot, inside a fixed area. Only
    /// x and y change; z is kept.
    /// </summary>
    public class KeepTransRectInAreaAdjuster : CompValueAdjuster<Vector3>
    {
        public override int Priority => 100;

        /// <summary>
        /// size of the trans
        /// </summary>
        public Vector2 size;

        /// <summary>
        /// center pos of arrowAbleArea
        /// </summary>
        public Vector2 screenPos;

        /// <summary>
        /// arrowAbleArea
        /// </summary>
        public Vector2 screenSize;

        /// <summary>
        /// describe how far the arrow should move from the edge
        /// left, right, top, bottom
        /// </summary>
        public Vector4 padding;

        public override Vector3 Adjust(Vector3 _value)
        {
            // screenPos is the area's centre and padding is ordered left, right, top, bottom in x,
            // y, z, w.
            Vector2 tempPos = KeepRectTransformInScreenAdjuster.KeepSmallRectInBigRect(
                _targetPos: _value,
                origSmallRect: (transform.position, size, new Vector2(0.5f,0.5f)), 
                bigRect: (screenPos, screenSize),
                padding: (padding.x, padding.y, padding.z, padding.w));
            return _value.Change(x: tempPos.x, y: tempPos.y);
        }
    }
}
