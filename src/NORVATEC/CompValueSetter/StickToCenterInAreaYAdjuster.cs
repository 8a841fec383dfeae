/*
 * Snaps a position's local y to centerLocalY when it already lies within areaY of it in the
 * parent's space, and leaves other positions unchanged.
 */
using UnityEngine;

namespace NORVATEC.CompValueSetter
{
    public class StickToCenterInAreaYAdjuster : CompValueAdjuster<Vector3>
    {
        public override int Priority => 100;

        public float centerLocalY;

        public float areaY;

        private float areaMinLocalY;
        private float areaMaxLocalY;

        private void Awake()
        {
            // The bounds are fixed at Awake. With centerLocalY 2 and areaY 0.5 they are 1.5 and
            // 2.5, so local y 1.8 snaps to 2 while 3 passes through.
            areaMinLocalY = centerLocalY - areaY;
            areaMaxLocalY = centerLocalY + areaY;
        }

        public override Vector3 Adjust(Vector3 _value)
        {
            Vector3 localValue = transform.parent.InverseTransformPoint(_value);

            if (!IsInArea(localValue))
                return _value;

            Vector3 adjustedLocalValue = new Vector3(localValue.x, centerLocalY, localValue.z);
            return transform.parent.TransformPoint(adjustedLocalValue);
        }

        public bool IsInArea(Vector3 localPosition)
        {
            return localPosition.y <= areaMaxLocalY
                && localPosition.y >= areaMinLocalY;
        }

        /// <summary>
        /// Tests the transform's current local position rather than a candidate value.
        /// </summary>
        public bool IsInArea()
        {
            return IsInArea(transform.localPosition);
        }
    }
}
