/*
 * Clamps a world position's x as measured in the parent's local space: it converts the position to
 * local space, clamps x between minX and maxX, and converts it back to world space.
 */
using UnityEngine;

namespace NORVATEC.CompValueSetter
{
    public class ClampTransLocalXAdjuster : CompValueAdjuster<Vector3>
    {
        public override int Priority => 100;
        public float minX;
        public float maxX;

        public override Vector3 Adjust(Vector3 _value)
        {
            // A parent transform is required, and local y and z pass through unchanged.
            Vector3 localValue = transform.parent.InverseTransformPoint(_value);
            Vector3 adjustedLocalValue = new Vector3(Mathf.Clamp(localValue.x, minX, maxX), localValue.y, localValue.z);
            return transform.parent.TransformPoint(adjustedLocalValue);
        }
    }
}
