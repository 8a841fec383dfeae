/*
 * Binds CompValue to a Transform's world position. SetLocalPos converts a parent-local point to
 * world space and writes it through SetImp, so it skips the adjusters.
 */
using UnityEngine;

namespace NORVATEC.CompValueSetter
{
    public class TransWorldPos : CompValue<Transform, Vector3>
    {
        protected override Vector3 GetImp()
        {
            return comp.position;
        }

        protected override void SetImp(Vector3 _value)
        {
            comp.position = _value;
        }

        public void SetLocalPos(Vector3 _value)
        {
            SetImp(transform.parent.TransformPoint(_value));
        }

    }
}
