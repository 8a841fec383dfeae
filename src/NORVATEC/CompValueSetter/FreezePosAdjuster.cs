/*
 * Pins the selected world axes to the object's current position, with a frozen axis passing its
 * coordinate to Change and a free axis passing null. Priority 200 runs it after the 0 and 100
 * adjusters in CompValue's ascending order.
 */
using UnityEngine;

namespace NORVATEC.CompValueSetter
{
    public class FreezePosAdjuster : CompValueAdjuster<Vector3>
    {
        public override int Priority => 200;

        public bool x;
        public bool y;
        public bool z;

        public override Vector3 Adjust(Vector3 _value)
        {
            return _value.Change(
                x: x == false ? null : (float?)transform.position.x,
                y: y == false ? null : (float?)transform.position.y,
                z: z == false ? null : (float?)transform.position.z
                );
        }
    }
}
