/*
 * Snaps a position onto a nearby HoverStickTarget. The 2D trigger callbacks keep one current
 * target recorded on both sides. Adjust then swaps in the target's x and y when the position is
 * within stickRadius. Priority 0 runs it before the other adjusters shown.
 */
using UnityEngine;

namespace NORVATEC.CompValueSetter
{
    public class HoverStickAdjuster : CompValueAdjuster<Vector3>
    {
        public override int Priority => 0;

        public float stickRadius = 10f;

        [HideInInspector]
        public HoverStickTarget curTarget;

        public override Vector3 Adjust(Vector3 _value)
        {
            if (curTarget == null)
                return _value;
            Vector3 targetPos = curTarget.transform.position;
            // Vector2.Distance drops z, so the radius is measured in the XY plane. For example,
            // with radius 10 and target (0,0), the value (6,8,5) is exactly 10 away, passes the
            // check and takes the target's x and y, keeping z 5.
            if (Vector2.Distance(targetPos, _value) > stickRadius)
                return _value;
            return targetPos.Change(z: _value.z);
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            HoverStickTarget target = collision.GetComponent<HoverStickTarget>();
            if (target == null)
                return;
            if (target.curAdjusterList.Contains(this))//already added
                return;
            // Entering a second target moves the snap to it, off the first one.
            if (curTarget != null)
                curTarget.curAdjusterList.Remove(this);
            curTarget = target;
            curTarget.curAdjusterList.Add(this);
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            if (curTarget == null)
                return;
            HoverStickTarget target = collision.GetComponent<HoverStickTarget>();
            if (target == null)
                return;
            // Leaving a target other than the current one keeps the current snap.
            if (curTarget != target)
                return;

            if (!curTarget.curAdjusterList.Contains(this))//not in list
                return;
            curTarget.curAdjusterList.Remove(this);
            curTarget = null;
        }
    }
}
