// Stand-in for Unity's BoxCollider2D: a box of `size` around `offset` in local space (scaled and rotated by the transform).
namespace UnityEngine
{
    public class BoxCollider2D : Collider2D
    {
        private Vector2 boxSize = new Vector2(1f, 1f);

        public Vector2 size
        {
            get { return boxSize; }
            set { boxSize = value; }
        }

        internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            BoxCollider2D other = source as BoxCollider2D;
            if (other != null)
            {
                boxSize = other.boxSize;
            }
        }

        internal override bool ContainsPoint(Vector2 worldPoint)
        {
            Vector3 local = transform.InverseTransformPoint(new Vector3(worldPoint.x, worldPoint.y, transform.position.z));
            Vector2 half = new Vector2(Mathf.Abs(boxSize.x) * 0.5f, Mathf.Abs(boxSize.y) * 0.5f);
            return Mathf.Abs(local.x - offset.x) <= half.x && Mathf.Abs(local.y - offset.y) <= half.y;
        }

        /// <summary>
        /// With a rotated transform this gives the axis-aligned box around the four transformed
        /// corners. Overlap and segment tests built on it therefore treat that box's empty corners
        /// as solid, whereas Unity's BoxCollider2D keeps the rotated box. ContainsPoint still tests
        /// the rotated box in local space.
        /// </summary>
        internal override Shape2D WorldShape()
        {
            float hx = Mathf.Abs(boxSize.x) * 0.5f;
            float hy = Mathf.Abs(boxSize.y) * 0.5f;
            float minX = float.MaxValue;
            float minY = float.MaxValue;
            float maxX = float.MinValue;
            float maxY = float.MinValue;
            for (int i = 0; i < 4; i++)
            {
                float x = offset.x + ((i & 1) == 0 ? -hx : hx);
                float y = offset.y + ((i & 2) == 0 ? -hy : hy);
                Vector3 p = transform.TransformPoint(new Vector3(x, y, 0f));
                minX = Mathf.Min(minX, p.x);
                minY = Mathf.Min(minY, p.y);
                maxX = Mathf.Max(maxX, p.x);
                maxY = Mathf.Max(maxY, p.y);
            }
            return Shape2D.Box(new Vector2((minX + maxX) * 0.5f, (minY + maxY) * 0.5f), new Vector2((maxX - minX) * 0.5f, (maxY - minY) * 0.5f));
        }

        internal override bool IntersectSegment(Vector2 origin, Vector2 dir, float maxDistance, out float distance, out Vector2 normal)
        {
            // Slab test against the world box around the collider.
            Shape2D box = WorldShape();
            Vector2 min = box.Center - box.Half;
            Vector2 max = box.Center + box.Half;
            float tMin = 0f;
            float tMax = maxDistance;
            normal = Vector2.zero;
            distance = 0f;
            float[] o = { origin.x, origin.y };
            float[] d = { dir.x, dir.y };
            float[] lo = { min.x, min.y };
            float[] hi = { max.x, max.y };
            for (int axis = 0; axis < 2; axis++)
            {
                if (Mathf.Abs(d[axis]) < 1e-8f)
                {
                    if (o[axis] < lo[axis] || o[axis] > hi[axis])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[axis] - o[axis]) / d[axis];
                float t2 = (hi[axis] - o[axis]) / d[axis];
                float sign = -1f;
                if (t1 > t2)
                {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                    sign = 1f;
                }
                if (t1 > tMin)
                {
                    tMin = t1;
                    normal = axis == 0 ? new Vector2(sign, 0f) : new Vector2(0f, sign);
                }
                tMax = Mathf.Min(tMax, t2);
                if (tMin > tMax)
                {
                    return false;
                }
            }
            distance = tMin;
            return true;
        }
    }
}
