// Stand-in for Unity's Collision2D: what OnCollisionEnter2D/Exit2D receive (seen from the receiving collider's side).
namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Collision2D, this stub has no contact points or contactCount, only the two
    /// colliders and a relative velocity.
    /// </summary>
    public class Collision2D
    {
        private readonly Collider2D other;
        private readonly Collider2D own;
        private readonly Vector2 relative;

        internal Collision2D(Collider2D other, Collider2D own, Vector2 relativeVelocity)
        {
            this.other = other;
            this.own = own;
            relative = relativeVelocity;
        }

        /// <summary>The other collider.</summary>
        public Collider2D collider
        {
            get { return other; }
        }

        /// <summary>The receiving object's own collider.</summary>
        public Collider2D otherCollider
        {
            get { return own; }
        }

        public GameObject gameObject
        {
            get { return other != null ? other.gameObject : null; }
        }

        public Transform transform
        {
            get { return other != null ? other.transform : null; }
        }

        public Rigidbody2D rigidbody
        {
            get { return other != null ? other.attachedRigidbody : null; }
        }

        public Rigidbody2D otherRigidbody
        {
            get { return own != null ? own.attachedRigidbody : null; }
        }

        public Vector2 relativeVelocity
        {
            get { return relative; }
        }
    }
}
