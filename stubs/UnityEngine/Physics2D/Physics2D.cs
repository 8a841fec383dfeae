// Stand-in for Unity's Physics2D: point and ray queries over the scene's enabled 2D colliders, gravity, and the simple physics step.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;

        private static readonly Vector2 DefaultGravity = new Vector2(0f, -9.81f);
        private static Vector2 gravityValue = DefaultGravity;

        // Subscribes to the loop's hooks when the stand-in assembly loads.
#pragma warning disable CA2255
        [ModuleInitializer]
#pragma warning restore CA2255
        internal static void Hook()
        {
            PlayerLoop.FixedUpdateHook += PhysicsWorld2D.Step;
            PlayerLoop.ResetHook += Clear;
        }

        public static Vector2 gravity
        {
            get { return gravityValue; }
            set { gravityValue = value; }
        }

        public static Collider2D OverlapPoint(Vector2 point)
        {
            return OverlapPoint(point, DefaultRaycastLayers);
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask)
        {
            // This returns the first match in the order the scene search yields colliders, whereas
            // Unity returns the overlapping collider with the lowest Z.
            foreach (Collider2D collider in PhysicsWorld2D.ActiveColliders())
            {
                if (InMask(collider, layerMask) && collider.ContainsPoint(point))
                {
                    return collider;
                }
            }
            return null;
        }

        public static Collider2D[] OverlapPointAll(Vector2 point)
        {
            return OverlapPointAll(point, DefaultRaycastLayers);
        }

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask)
        {
            var hits = new List<Collider2D>();
            foreach (Collider2D collider in PhysicsWorld2D.ActiveColliders())
            {
                if (InMask(collider, layerMask) && collider.ContainsPoint(point))
                {
                    hits.Add(collider);
                }
            }
            return hits.ToArray();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            return Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            return Raycast(origin, direction, distance, DefaultRaycastLayers);
        }

        /// <summary>The nearest collider met by the segment from origin along direction for distance (one starting inside it counts at 0).</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            if (direction.sqrMagnitude < 1e-12f)
            {
                return default(RaycastHit2D);
            }
            Vector2 dir = direction.normalized;
            float maxDistance = distance < 0f ? 0f : distance;
            RaycastHit2D best = default(RaycastHit2D);
            float bestDistance = float.PositiveInfinity;
            // Triggers are always hit, and a collider holding the origin always counts at distance
            // 0. Unity makes both depend on queriesHitTriggers and queriesStartInColliders, which
            // this stub lacks.
            foreach (Collider2D collider in PhysicsWorld2D.ActiveColliders())
            {
                if (!InMask(collider, layerMask))
                {
                    continue;
                }
                float d;
                Vector2 normal;
                if (collider.IntersectSegment(origin, dir, maxDistance, out d, out normal) && d < bestDistance)
                {
                    bestDistance = d;
                    best = new RaycastHit2D(collider, origin + dir * d, normal, d);
                }
            }
            return best;
        }

        private static bool InMask(Collider2D collider, int layerMask)
        {
            int layer = collider.gameObject.layer;
            if (layerMask == DefaultRaycastLayers && layer == 2)
            {
                // Unity's default mask leaves out the Ignore Raycast layer.
                return false;
            }
            return (layerMask & (1 << layer)) != 0;
        }

        private static void Clear()
        {
            gravityValue = DefaultGravity;
            PhysicsWorld2D.Clear();
        }
    }
}
