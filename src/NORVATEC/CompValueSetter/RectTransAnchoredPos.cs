/*
 * Binds CompValue to a RectTransform's anchoredPosition, so Vector2 adjusters such as
 * KeepRectTransformInScreenAdjuster run on each Value write.
 */
using UnityEngine;

namespace NORVATEC.CompValueSetter
{
    public class RectTransAnchoredPos : CompValue<RectTransform, Vector2>
    {
        protected override Vector2 GetImp()
        {
            return comp.anchoredPosition;
        }

        protected override void SetImp(Vector2 _value)
        {
            comp.anchoredPosition = _value;
        }
    }
}
