/*
 * Clamps a world position's y as measured in the parent's local space: it converts the position to
 * local space, clamps y between minY and maxY, and converts it back to world space.
 */
using UnityEngine;

namespace NORVATEC.CompValueSetter
{
    public class ClampTransLocalYAdjuster : CompValueAdjuster<Vector3>
    {
        public override int Priority => 100;
        public float minY;
        public float maxY;

        public override Vector3 Adjust(Vector3 _value)
        {
            // A parent transform is required, and local x and z pass through unchanged.
            Vector3 localValue = transform.parent.InverseTransformPoint(_value);
            Vector3 adjustedLocalValue = new Vector3(localValue.x, Mathf.Clamp(localValue.y, minY, maxY), localValue.z);
            return transform.parent.TransformPoint(adjustedLocalValue);
        }
    }
}
