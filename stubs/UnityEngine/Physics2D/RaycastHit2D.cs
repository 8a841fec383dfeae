// Stand-in for Unity's RaycastHit2D: the result of Physics2D.Raycast (collider is null when nothing was hit).
namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's RaycastHit2D, this stub has no fraction or centroid.
    /// </summary>
    public struct RaycastHit2D
    {
        private Collider2D hitCollider;
        private Vector2 hitPoint;
        private Vector2 hitNormal;
        private float hitDistance;

        internal RaycastHit2D(Collider2D collider, Vector2 point, Vector2 normal, float distance)
        {
            hitCollider = collider;
            hitPoint = point;
            hitNormal = normal;
            hitDistance = distance;
        }

        public Collider2D collider
        {
            get { return hitCollider; }
        }

        public Vector2 point
        {
            get { return hitPoint; }
        }

        public Vector2 normal
        {
            get { return hitNormal; }
        }

        public float distance
        {
            get { return hitDistance; }
        }

        public Transform transform
        {
            get { return hitCollider != null ? hitCollider.transform : null; }
        }

        public Rigidbody2D rigidbody
        {
            get { return hitCollider != null ? hitCollider.attachedRigidbody : null; }
        }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.hitCollider != null;
        }
    }
}
