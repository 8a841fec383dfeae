// Stand-in for Unity's Rigidbody2D: body state integrated by the stand-in's 2D physics step (PlayerLoop.FixedUpdateHook).
namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Rigidbody2D, this stub has no drag, torque, inertia, sleeping or
    /// interpolation.
    /// </summary>
    public sealed class Rigidbody2D : Component
    {
        private RigidbodyType2D type = RigidbodyType2D.Dynamic;
        private RigidbodyConstraints2D frozen = RigidbodyConstraints2D.None;
        private Vector2 linearVelocity;
        private float spin;
        private float gravityFactor = 1f;
        private float bodyMass = 1f;
        private bool isSimulated = true;

        // Applied at the next physics step.
        internal Vector2 PendingForce;
        internal Vector2 PendingImpulse;
        internal bool HasMoveTarget;
        internal Vector2 MoveTarget;
        internal bool HasRotationTarget;
        internal float RotationTarget;

        public RigidbodyType2D bodyType
        {
            get { return type; }
            set { type = value; }
        }

        public bool isKinematic
        {
            get { return type == RigidbodyType2D.Kinematic; }
            set { type = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        public RigidbodyConstraints2D constraints
        {
            get { return frozen; }
            set { frozen = value; }
        }

        public Vector2 velocity
        {
            get { return linearVelocity; }
            set { linearVelocity = value; }
        }

        public float angularVelocity
        {
            get { return spin; }
            set { spin = value; }
        }

        public float gravityScale
        {
            get { return gravityFactor; }
            set { gravityFactor = value; }
        }

        public float mass
        {
            get { return bodyMass; }
            set { bodyMass = value > 0f ? value : 0.0001f; }
        }

        public bool simulated
        {
            get { return isSimulated; }
            set { isSimulated = value; }
        }

        /// <summary>World position in the xy plane (the transform's; setting it moves the transform, keeping z).</summary>
        public Vector2 position
        {
            get
            {
                Vector3 p = transform.position;
                return new Vector2(p.x, p.y);
            }
            // Setting this moves the transform at once. In Unity the body moves and its Transform
            // follows only after the next physics step.
            set
            {
                Vector3 p = transform.position;
                transform.position = new Vector3(value.x, value.y, p.z);
            }
        }

        /// <summary>Rotation about z in degrees.</summary>
        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set
            {
                Vector3 e = transform.eulerAngles;
                transform.eulerAngles = new Vector3(e.x, e.y, value);
            }
        }

        public void AddForce(Vector2 force)
        {
            AddForce(force, ForceMode2D.Force);
        }

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (mode == ForceMode2D.Impulse)
            {
                PendingImpulse += force;
            }
            else
            {
                PendingForce += force;
            }
        }

        /// <summary>Moves the body to the position at the next physics step.</summary>
        public void MovePosition(Vector2 position)
        {
            HasMoveTarget = true;
            MoveTarget = position;
        }

        /// <summary>Turns the body to the angle (degrees) at the next physics step.</summary>
        public void MoveRotation(float angle)
        {
            HasRotationTarget = true;
            RotationTarget = angle;
        }

        internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            Rigidbody2D other = source as Rigidbody2D;
            if (other != null)
            {
                type = other.type;
                frozen = other.frozen;
                linearVelocity = other.linearVelocity;
                spin = other.spin;
                gravityFactor = other.gravityFactor;
                bodyMass = other.bodyMass;
                isSimulated = other.isSimulated;
            }
        }
    }
}
