// Stand-in for UnityEngine (Unity engine, 2D physics): world settings, queries and their result types.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Queries see the colliders that take part in the step (World.Active), triggers included, and sort
    // their results by distance. A ray or circle that starts inside a collider hits it at distance 0,
    // at the origin, with the normal against the direction.
    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;
        internal static readonly Vector2 DefaultGravity = new Vector2(0, -9.81f);
        internal static readonly HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();

        public static Vector2 gravity { get; set; } = DefaultGravity;

        // The pair neither stops each other nor gets contact messages.
        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
        {
            if (ignore)
            {
                ignored.Add((collider1, collider2));
                ignored.Add((collider2, collider1));
            }
            else
            {
                ignored.Remove((collider1, collider2));
                ignored.Remove((collider2, collider1));
            }
        }

        internal static bool IsIgnored(Collider2D a, Collider2D b) => ignored.Count > 0 && ignored.Contains((a, b));

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = CircleCast(origin, 0, direction, distance, layerMask);
            return hits.Count > 0 ? hits[0] : default;
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers) =>
            Raycast(start, end - start, (end - start).magnitude, layerMask);

        public static int CircleCastNonAlloc(Vector2 origin, float radius, Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Fill(CircleCast(origin, radius, direction, distance, layerMask), results);

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            var found = Overlap(point, radius, layerMask);
            return found.Count > 0 ? found[0] : null;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) =>
            Overlap(point, radius, layerMask).ToArray();

        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask = DefaultRaycastLayers)
        {
            var found = Overlap(point, radius, layerMask);
            var n = Math.Min(found.Count, results.Length);
            found.CopyTo(0, results, 0, n);
            return n;
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers) => OverlapCircle(point, 0, layerMask);

        // Hits of a circle (radius 0: a ray) moved from origin along direction, nearest first.
        static List<RaycastHit2D> CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            var u = direction.normalized;
            distance = Math.Max(distance, 0);
            var hits = new List<RaycastHit2D>();
            foreach (var c in World.Active())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                var best = float.PositiveInfinity;
                var normal = Vector2.zero;
                foreach (var s in c.shapes)
                {
                    var g = new Shape(s.c, s.e, s.r + radius);
                    if (g.Separation(origin, out _) <= 0)
                    {
                        best = 0;
                        normal = -u;
                        break;
                    }
                    if (u != Vector2.zero && g.Ray(origin, u, Math.Min(distance, best), out var t, out var n) && t < best)
                    {
                        best = t;
                        normal = n;
                    }
                }
                if (float.IsPositiveInfinity(best))
                    continue;
                var centroid = origin + u * best;
                hits.Add(new RaycastHit2D
                {
                    collider = c,
                    centroid = centroid,
                    point = best == 0 ? origin : centroid - normal * radius,
                    normal = normal,
                    distance = best,
                    fraction = distance > 0 && !float.IsPositiveInfinity(distance) ? best / distance : 0,
                });
            }
            Sort(hits);
            return hits;
        }

        // Colliders within radius of point, the deepest first.
        static List<Collider2D> Overlap(Vector2 point, float radius, int layerMask)
        {
            var found = new List<(Collider2D c, float d)>();
            foreach (var c in World.Active())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                var best = float.PositiveInfinity;
                foreach (var s in c.shapes)
                    best = Math.Min(best, s.Separation(point, out _) - radius);
                if (best <= 0)
                    found.Add((c, best));
            }
            found.Sort((a, b) => a.d.CompareTo(b.d));
            return found.ConvertAll(f => f.c);
        }

        // Stable, so equal distances keep the colliders' creation order.
        internal static void Sort(List<RaycastHit2D> hits)
        {
            var ordered = new List<RaycastHit2D>(hits);
            hits.Clear();
            foreach (var h in System.Linq.Enumerable.OrderBy(ordered, h => h.distance))
                hits.Add(h);
        }

        // Entries past the count stay as they were.
        internal static int Fill(List<RaycastHit2D> hits, RaycastHit2D[] results)
        {
            var n = Math.Min(hits.Count, results.Length);
            hits.CopyTo(0, results, 0, n);
            return n;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        // The centre of the cast circle (or shape) where it hit.
        public Vector2 centroid { get; internal set; }
        public float distance { get; internal set; }
        public float fraction { get; internal set; }
        public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
        /// <summary>
        /// This gives the collider's transform even when the collider has an attached Rigidbody2D,
        /// whereas Unity's RaycastHit2D.transform gives the rigidbody's transform in that case and
        /// falls back to the collider's only when there is no rigidbody.
        /// </summary>
        public Transform transform => collider != null ? collider.transform : null;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public struct ContactFilter2D
    {
        public bool useTriggers;
        public bool useLayerMask;
        public LayerMask layerMask;

        public ContactFilter2D NoFilter()
        {
            useTriggers = true;
            useLayerMask = false;
            layerMask = Physics2D.AllLayers;
            return this;
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        // Points from the other collider towards the one whose contact this is (away from the surface hit).
        public Vector2 normal { get; internal set; }
        // The other collider.
        public Collider2D collider { get; internal set; }
    }

    // Made for the receiving collider (otherCollider); collider, rigidbody and gameObject are the other side's.
    public class Collision2D
    {
        internal ContactPoint2D[] contacts = new ContactPoint2D[0];

        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }
        public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
        public GameObject gameObject => collider != null ? collider.gameObject : null;

        public int GetContacts(ContactPoint2D[] results)
        {
            var n = Math.Min(results.Length, contacts.Length);
            Array.Copy(contacts, results, n);
            return n;
        }
    }
}
