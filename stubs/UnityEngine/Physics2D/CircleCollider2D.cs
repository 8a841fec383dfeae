// Stand-in for Unity's CircleCollider2D: a circle of `radius` around `offset`, scaled by the larger of the transform's x/y scale.
namespace UnityEngine
{
    public class CircleCollider2D : Collider2D
    {
        private float circleRadius = 0.5f;

        public float radius
        {
            get { return circleRadius; }
            set { circleRadius = value; }
        }

        internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            CircleCollider2D other = source as CircleCollider2D;
            if (other != null)
            {
                circleRadius = other.circleRadius;
            }
        }

        private float WorldRadius()
        {
            Vector3 scale = transform.lossyScale;
            return Mathf.Abs(circleRadius) * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
        }

        internal override bool ContainsPoint(Vector2 worldPoint)
        {
            float r = WorldRadius();
            return (worldPoint - WorldCenter()).sqrMagnitude <= r * r;
        }

        internal override Shape2D WorldShape()
        {
            return Shape2D.Circle(WorldCenter(), WorldRadius());
        }

        internal override bool IntersectSegment(Vector2 origin, Vector2 dir, float maxDistance, out float distance, out Vector2 normal)
        {
            Vector2 center = WorldCenter();
            float r = WorldRadius();
            Vector2 m = origin - center;
            distance = 0f;
            normal = Vector2.zero;
            float c = Vector2.Dot(m, m) - r * r;
            if (c <= 0f)
            {
                // Starts inside: a hit at the origin, as Unity's queries that start in colliders report.
                normal = m.sqrMagnitude > 1e-12f ? m.normalized : -dir;
                return true;
            }
            float b = Vector2.Dot(m, dir);
            if (b > 0f)
            {
                return false;
            }
            float disc = b * b - c;
            if (disc < 0f)
            {
                return false;
            }
            float t = -b - Mathf.Sqrt(disc);
            if (t < 0f || t > maxDistance)
            {
                return false;
            }
            distance = t;
            normal = (origin + dir * t - center).normalized;
            return true;
        }
    }
}
