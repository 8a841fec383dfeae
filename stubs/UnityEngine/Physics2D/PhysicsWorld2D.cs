// Stand-in for Unity's 2D physics engine (Box2D): the stand-in's own simple step run after FixedUpdate.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each step: dynamic bodies get gravity * gravityScale and their forces, kinematic ones keep
    /// their velocity, MovePosition/MoveRotation targets are applied; a dynamic body overlapping a
    /// non-trigger collider is pushed out along the least-penetration axis with its velocity into
    /// it zeroed; then pairs that start or stop touching get OnCollisionEnter2D/Exit2D (a dynamic
    /// body on one side) or OnTriggerEnter2D/Exit2D (a trigger, a body on one side), sent to both
    /// sides' objects (and to the body's object when it is a parent).
    /// </summary>
    internal static class PhysicsWorld2D
    {
        // Colliders closer than this still count as touching, so resting contacts do not flicker.
        private const float ContactSlop = 0.01f;
        private const int SolverPasses = 3;

        private struct Contact
        {
            public Collider2D A;
            public Collider2D B;
            public bool Trigger;
        }

        private static readonly Dictionary<(int, int), Contact> contacts = new Dictionary<(int, int), Contact>();

        internal static void Clear()
        {
            contacts.Clear();
        }

        /// <summary>Enabled colliders of active scene objects whose body (if any) is simulated.</summary>
        internal static List<Collider2D> ActiveColliders()
        {
            var list = new List<Collider2D>();
            foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
            {
                if (collider == null || !collider.isActiveAndEnabled)
                {
                    continue;
                }
                Rigidbody2D body = collider.attachedRigidbody;
                if (body != null && !body.simulated)
                {
                    continue;
                }
                list.Add(collider);
            }
            return list;
        }

        /// <summary>
        /// Bodies never sleep here, while Unity lets resting Rigidbody2Ds sleep.
        /// </summary>
        internal static void Step()
        {
            if (Time.timeScale <= 0f)
            {
                return;
            }
            float dt = Time.fixedDeltaTime;

            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (body == null || !body.simulated || !body.gameObject.activeInHierarchy)
                {
                    continue;
                }
                Integrate(body, dt);
            }

            List<Collider2D> colliders = ActiveColliders();
            for (int pass = 0; pass < SolverPasses; pass++)
            {
                if (!Resolve(colliders))
                {
                    break;
                }
            }
            UpdateContacts(colliders);
        }

        private static void Integrate(Rigidbody2D body, float dt)
        {
            RigidbodyConstraints2D frozen = body.constraints;
            if (body.bodyType == RigidbodyType2D.Dynamic)
            {
                // No linear or angular drag is applied here, unlike Unity, which damps velocity by
                // the body's drag values.
                Vector2 v = body.velocity;
                v += Physics2D.gravity * body.gravityScale * dt;
                v += body.PendingForce / body.mass * dt;
                v += body.PendingImpulse / body.mass;
                if ((frozen & RigidbodyConstraints2D.FreezePositionX) != 0)
                {
                    v.x = 0f;
                }
                if ((frozen & RigidbodyConstraints2D.FreezePositionY) != 0)
                {
                    v.y = 0f;
                }
                if ((frozen & RigidbodyConstraints2D.FreezeRotation) != 0)
                {
                    body.angularVelocity = 0f;
                }
                body.velocity = v;
            }
            body.PendingForce = Vector2.zero;
            body.PendingImpulse = Vector2.zero;

            if (body.bodyType == RigidbodyType2D.Static)
            {
                body.HasMoveTarget = false;
                body.HasRotationTarget = false;
                return;
            }

            // A MovePosition target is set outright, so the body jumps there and its velocity is
            // not applied this step. Unity instead reaches the target through a velocity worked
            // out for the step.
            if (body.HasMoveTarget)
            {
                body.position = body.MoveTarget;
                body.HasMoveTarget = false;
            }
            else if (body.velocity.sqrMagnitude > 0f)
            {
                body.position = body.position + body.velocity * dt;
            }

            if (body.HasRotationTarget)
            {
                body.rotation = body.RotationTarget;
                body.HasRotationTarget = false;
            }
            else if (body.angularVelocity != 0f)
            {
                body.rotation = body.rotation + body.angularVelocity * dt;
            }
        }

        private static bool IsDynamic(Rigidbody2D body)
        {
            return body != null && body.bodyType == RigidbodyType2D.Dynamic;
        }

        /// <summary>One pass pushing dynamic bodies out of solid colliders; true when something moved.</summary>
        private static bool Resolve(List<Collider2D> colliders)
        {
            // Contacts only push positions apart and remove velocity into each other, with no
            // friction, bounce or spin. Box2D in Unity applies the colliders' friction and
            // bounciness and turns bodies about the contact.
            bool moved = false;
            for (int i = 0; i < colliders.Count; i++)
            {
                Collider2D a = colliders[i];
                if (a.isTrigger)
                {
                    continue;
                }
                Rigidbody2D bodyA = a.attachedRigidbody;
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D b = colliders[j];
                    if (b.isTrigger)
                    {
                        continue;
                    }
                    Rigidbody2D bodyB = b.attachedRigidbody;
                    bool dynA = IsDynamic(bodyA);
                    bool dynB = IsDynamic(bodyB);
                    if ((!dynA && !dynB) || (bodyA != null && bodyA == bodyB))
                    {
                        continue;
                    }
                    Vector2 normal;
                    float depth;
                    if (!Shape2D.Overlap(a.WorldShape(), b.WorldShape(), 0f, out normal, out depth) || depth <= 1e-5f)
                    {
                        continue;
                    }
                    // normal moves a out of b.
                    if (dynA && dynB)
                    {
                        // Two dynamic bodies share the correction equally whatever their masses,
                        // while Box2D weights the response by mass.
                        Push(bodyA, normal, depth * 0.5f);
                        Push(bodyB, -normal, depth * 0.5f);
                    }
                    else if (dynA)
                    {
                        Push(bodyA, normal, depth);
                    }
                    else
                    {
                        Push(bodyB, -normal, depth);
                    }
                    moved = true;
                }
            }
            return moved;
        }

        private static void Push(Rigidbody2D body, Vector2 normal, float depth)
        {
            RigidbodyConstraints2D frozen = body.constraints;
            Vector2 shift = normal * depth;
            if ((frozen & RigidbodyConstraints2D.FreezePositionX) != 0)
            {
                shift.x = 0f;
            }
            if ((frozen & RigidbodyConstraints2D.FreezePositionY) != 0)
            {
                shift.y = 0f;
            }
            body.position = body.position + shift;
            Vector2 v = body.velocity;
            float into = Vector2.Dot(v, normal);
            if (into < 0f)
            {
                body.velocity = v - normal * into;
            }
        }

        private static (int, int) Key(Collider2D a, Collider2D b)
        {
            int ia = a.GetInstanceID();
            int ib = b.GetInstanceID();
            return ia < ib ? (ia, ib) : (ib, ia);
        }

        private static void UpdateContacts(List<Collider2D> colliders)
        {
            var now = new Dictionary<(int, int), Contact>();
            var entered = new List<Contact>();
            for (int i = 0; i < colliders.Count; i++)
            {
                Collider2D a = colliders[i];
                Rigidbody2D bodyA = a.attachedRigidbody;
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D b = colliders[j];
                    Rigidbody2D bodyB = b.attachedRigidbody;
                    if (bodyA == null && bodyB == null)
                    {
                        continue;
                    }
                    if (bodyA != null && bodyA == bodyB)
                    {
                        continue;
                    }
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !IsDynamic(bodyA) && !IsDynamic(bodyB))
                    {
                        continue;
                    }
                    Vector2 normal;
                    float depth;
                    float slop = trigger ? 0f : ContactSlop;
                    if (!Shape2D.Overlap(a.WorldShape(), b.WorldShape(), slop, out normal, out depth))
                    {
                        continue;
                    }
                    if (trigger && depth < 0f)
                    {
                        continue;
                    }
                    var key = Key(a, b);
                    var contact = new Contact { A = a, B = b, Trigger = trigger };
                    now[key] = contact;
                    if (!contacts.ContainsKey(key))
                    {
                        entered.Add(contact);
                    }
                }
            }

            var exited = new List<Contact>();
            foreach (var pair in contacts)
            {
                if (!now.ContainsKey(pair.Key))
                {
                    exited.Add(pair.Value);
                }
            }

            contacts.Clear();
            foreach (var pair in now)
            {
                contacts[pair.Key] = pair.Value;
            }

            // Only Enter and Exit messages are sent. Unity also sends OnCollisionStay2D and
            // OnTriggerStay2D every step while a pair keeps touching.
            foreach (Contact contact in entered)
            {
                Send(contact, true);
            }
            foreach (Contact contact in exited)
            {
                Send(contact, false);
            }
        }

        private static void Send(Contact contact, bool enter)
        {
            if (contact.Trigger)
            {
                string message = enter ? "OnTriggerEnter2D" : "OnTriggerExit2D";
                Deliver(contact.A, message, contact.B);
                Deliver(contact.B, message, contact.A);
            }
            else
            {
                string message = enter ? "OnCollisionEnter2D" : "OnCollisionExit2D";
                Vector2 va = VelocityOf(contact.A);
                Vector2 vb = VelocityOf(contact.B);
                Deliver(contact.A, message, new Collision2D(contact.B, contact.A, vb - va));
                Deliver(contact.B, message, new Collision2D(contact.A, contact.B, va - vb));
            }
        }

        private static Vector2 VelocityOf(Collider2D collider)
        {
            Rigidbody2D body = collider != null ? collider.attachedRigidbody : null;
            return body != null ? body.velocity : Vector2.zero;
        }

        /// <summary>To the collider's object, and to its body's object when that is another one (a parent).</summary>
        private static void Deliver(Collider2D receiver, string message, object argument)
        {
            if (receiver == null)
            {
                return;
            }
            GameObject go = receiver.gameObject;
            if (go == null || !go.activeInHierarchy)
            {
                return;
            }
            Rigidbody2D body = receiver.attachedRigidbody;
            try
            {
                go.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
                if (body != null && body.gameObject != go)
                {
                    body.gameObject.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
