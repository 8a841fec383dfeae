// Stand-in for Unity's Collider2D: the base of the 2D shapes; point/segment queries and overlap tests for the stand-in's physics.
namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        private bool trigger;
        private Vector2 shapeOffset;

        public bool isTrigger
        {
            get { return trigger; }
            set { trigger = value; }
        }

        public Vector2 offset
        {
            get { return shapeOffset; }
            set { shapeOffset = value; }
        }

        /// <summary>The Rigidbody2D on this object or its nearest parent that has one.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        public bool OverlapPoint(Vector2 point)
        {
            return ContainsPoint(point);
        }

        internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            Collider2D other = source as Collider2D;
            if (other != null)
            {
                trigger = other.trigger;
                shapeOffset = other.shapeOffset;
            }
        }

        // ---- shape in world space (the stand-in's own maths) ----

        internal abstract bool ContainsPoint(Vector2 worldPoint);

        /// <summary>World shape used for overlaps: a circle, or the axis-aligned box around the collider.</summary>
        internal abstract Shape2D WorldShape();

        /// <summary>Distance along the segment origin + dir * t (t in [0, maxDistance]) where it first meets the shape.</summary>
        internal abstract bool IntersectSegment(Vector2 origin, Vector2 dir, float maxDistance, out float distance, out Vector2 normal);

        internal Vector2 WorldCenter()
        {
            Vector3 p = transform.TransformPoint(new Vector3(shapeOffset.x, shapeOffset.y, 0f));
            return new Vector2(p.x, p.y);
        }
    }

    /// <summary>A collider's world shape for overlap tests: circle (center, radius) or box (center, half extents).</summary>
    internal struct Shape2D
    {
        public bool IsCircle;
        public Vector2 Center;
        public Vector2 Half;
        public float Radius;

        public static Shape2D Circle(Vector2 center, float radius)
        {
            return new Shape2D { IsCircle = true, Center = center, Radius = radius };
        }

        public static Shape2D Box(Vector2 center, Vector2 half)
        {
            return new Shape2D { IsCircle = false, Center = center, Half = half };
        }

        /// <summary>
        /// Whether a and b overlap (or touch within slop); when they do, normal is the direction to
        /// move a out of b and depth how far (least-penetration axis for boxes).
        /// </summary>
        public static bool Overlap(Shape2D a, Shape2D b, float slop, out Vector2 normal, out float depth)
        {
            normal = Vector2.zero;
            depth = 0f;
            if (a.IsCircle && b.IsCircle)
            {
                Vector2 d = a.Center - b.Center;
                float dist = d.magnitude;
                float sum = a.Radius + b.Radius;
                if (dist > sum + slop)
                {
                    return false;
                }
                normal = dist > 1e-6f ? d / dist : new Vector2(0f, 1f);
                depth = sum - dist;
                return true;
            }
            if (!a.IsCircle && !b.IsCircle)
            {
                float overlapX = Mathf.Min(a.Center.x + a.Half.x, b.Center.x + b.Half.x) - Mathf.Max(a.Center.x - a.Half.x, b.Center.x - b.Half.x);
                float overlapY = Mathf.Min(a.Center.y + a.Half.y, b.Center.y + b.Half.y) - Mathf.Max(a.Center.y - a.Half.y, b.Center.y - b.Half.y);
                if (overlapX < -slop || overlapY < -slop)
                {
                    return false;
                }
                if (overlapX < overlapY)
                {
                    normal = new Vector2(a.Center.x >= b.Center.x ? 1f : -1f, 0f);
                    depth = overlapX;
                }
                else
                {
                    normal = new Vector2(0f, a.Center.y >= b.Center.y ? 1f : -1f);
                    depth = overlapY;
                }
                return true;
            }
            if (a.IsCircle)
            {
                return CircleBox(a, b, slop, out normal, out depth);
            }
            bool hit = CircleBox(b, a, slop, out normal, out depth);
            normal = -normal;
            return hit;
        }

        // normal: direction to move the circle out of the box.
        private static bool CircleBox(Shape2D circle, Shape2D box, float slop, out Vector2 normal, out float depth)
        {
            Vector2 min = box.Center - box.Half;
            Vector2 max = box.Center + box.Half;
            Vector2 c = circle.Center;
            bool inside = c.x > min.x && c.x < max.x && c.y > min.y && c.y < max.y;
            if (inside)
            {
                float left = c.x - min.x;
                float right = max.x - c.x;
                float down = c.y - min.y;
                float up = max.y - c.y;
                float least = Mathf.Min(Mathf.Min(left, right), Mathf.Min(down, up));
                if (least == up)
                {
                    normal = new Vector2(0f, 1f);
                }
                else if (least == down)
                {
                    normal = new Vector2(0f, -1f);
                }
                else if (least == right)
                {
                    normal = new Vector2(1f, 0f);
                }
                else
                {
                    normal = new Vector2(-1f, 0f);
                }
                depth = least + circle.Radius;
                return true;
            }
            Vector2 closest = new Vector2(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y));
            Vector2 d = c - closest;
            float dist = d.magnitude;
            if (dist > circle.Radius + slop)
            {
                normal = Vector2.zero;
                depth = 0f;
                return false;
            }
            normal = dist > 1e-6f ? d / dist : new Vector2(0f, 1f);
            depth = circle.Radius - dist;
            return true;
        }
    }
}
