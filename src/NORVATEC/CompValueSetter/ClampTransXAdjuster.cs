/*
 * Clamps the incoming world x between minX and maxX, and hands Change the object's current world y
 * in place of the incoming y.
 */
using UnityEngine;

namespace NORVATEC.CompValueSetter
{
    public class ClampTransXAdjuster : CompValueAdjuster<Vector3>
    {
        public override int Priority => 100;

        public float minX;
        public float maxX;

        public override Vector3 Adjust(Vector3 _value)
        {
            return _value.Change(
                x: Mathf.Clamp(_value.x, minX, maxX),
                y: transform.position.y);
        }
    }
}
