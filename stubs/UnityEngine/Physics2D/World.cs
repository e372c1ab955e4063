// Stand-in for UnityEngine (Unity engine, 2D physics): the step that moves bodies, finds contacts and sends their messages.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    // After each FixedUpdate pass: every simulated Dynamic body gains gravity and its pending force and
    // moves by its velocity (or to its MovePosition target), x then y, stopping at solid colliders of
    // other bodies (the blocked velocity component is zeroed); Kinematic bodies move by velocity without
    // stops; Static ones stay. Then the touching pairs are found and their messages sent.
    internal static class World
    {
        internal const float Skin = 0.01f;  // solids this close keep their contact
        const float Slop = 0.001f;          // overlap left alone, and the grazing tolerance of the stops
        static readonly int PlatformLayer = LayerMask.NameToLayer("Platform");
        static readonly List<Collider2D> colliders = new List<Collider2D>();
        static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        // Touching pairs of the last step, the collider created first as Item1.
        static Dictionary<(Collider2D, Collider2D), Pair> pairs = new Dictionary<(Collider2D, Collider2D), Pair>();

        struct Pair
        {
            public bool trigger;
            public Vector2 point;
            public Vector2 normal; // from Item2 towards Item1
        }

        #pragma warning disable CA2255 // hooks the engine before any script runs
        [ModuleInitializer]
        internal static void Hook()
        {
            Engine.OnFixedStep += Step;
            Engine.OnReset += Reset;
        }

        internal static void Register(Collider2D c) => colliders.Add(c);

        internal static void Register(Rigidbody2D b) => bodies.Add(b);

        static void Reset()
        {
            colliders.Clear();
            bodies.Clear();
            pairs.Clear();
            Physics2D.gravity = Physics2D.DefaultGravity;
            Physics2D.ignored.Clear();
        }

        // The colliders that take part now, in creation order, with shapes and bodies refreshed: on live
        // objects, enabled, not merged into an enabled composite, not on a body with simulated off.
        internal static List<Collider2D> Active()
        {
            var list = new List<Collider2D>();
            var dead = false;
            foreach (var c in colliders)
            {
                if (c.destroyed)
                {
                    dead = true;
                    continue;
                }
                if (!c.enabledValue || c.go == null || !Lifecycle.IsLive(c.go) || InComposite(c))
                    continue;
                var b = BodyOf(c.go);
                if (b != null && !b.simulated)
                    continue;
                c.body = b;
                c.Refresh();
                list.Add(c);
            }
            if (dead)
                colliders.RemoveAll(c => c.destroyed);
            return list;
        }

        static bool InComposite(Collider2D c)
        {
            if (c is CompositeCollider2D)
                return false;
            foreach (var o in c.go.components)
                if (o is CompositeCollider2D cc && !cc.destroyed && cc.enabledValue)
                    return true;
            return false;
        }

        // The Rigidbody2D on the object or its nearest parent (attachedRigidbody, without allocating).
        static Rigidbody2D BodyOf(GameObject go)
        {
            for (var t = go.transform; t != null; t = t.parentTransform)
                foreach (var c in t.go.components)
                    if (c is Rigidbody2D b && !b.destroyed)
                        return b;
            return null;
        }

        static void Step()
        {
            var dt = Time.fixedDeltaTime;
            var all = Active();
            var own = new Dictionary<Rigidbody2D, List<Collider2D>>();
            foreach (var c in all)
                if (c.body != null)
                {
                    if (!own.TryGetValue(c.body, out var l))
                        own[c.body] = l = new List<Collider2D>();
                    l.Add(c);
                }
            var dead = false;
            foreach (var b in bodies.ToArray())
            {
                if (b.destroyed)
                {
                    dead = true;
                    continue;
                }
                var target = b.moveTarget;
                var force = b.force;
                b.moveTarget = null;
                b.force = Vector2.zero;
                b.stepVelocity = Vector2.zero;
                if (!b.simulated || !Lifecycle.IsLive(b.go) || b.bodyType == RigidbodyType2D.Static)
                    continue;
                if (!own.TryGetValue(b, out var mine))
                    mine = new List<Collider2D>();
                if (b.bodyType == RigidbodyType2D.Kinematic)
                {
                    b.stepVelocity = b.velocity;
                    Translate(b, mine, target.HasValue ? target.Value - b.position : b.velocity * dt);
                    continue;
                }
                Vector2 delta;
                if (target.HasValue)
                    delta = target.Value - b.position;
                else
                {
                    var accel = Physics2D.gravity * b.gravityScale + (b.mass > 0 ? force / b.mass : Vector2.zero);
                    b.velocity += accel * dt;
                    delta = b.velocity * dt;
                }
                b.stepVelocity = b.velocity;
                Move(b, mine, all, delta);
            }
            if (dead)
                bodies.RemoveAll(b => b.destroyed);
            Contacts(all);
        }

        static void Translate(Rigidbody2D b, List<Collider2D> mine, Vector2 delta)
        {
            if (delta.x == 0 && delta.y == 0)
                return;
            b.transform.position += new Vector3(delta.x, delta.y, 0);
            foreach (var c in mine)
                c.Refresh();
        }

        static void Move(Rigidbody2D b, List<Collider2D> mine, List<Collider2D> all, Vector2 delta)
        {
            var solid = mine.FindAll(c => !c.isTrigger);
            for (var axis = 0; axis < 2; axis++)
            {
                var d = axis == 0 ? delta.x : delta.y;
                if (Math.Abs(d) < 1e-9f)
                    continue;
                var u = axis == 0 ? new Vector2(Math.Sign(d), 0) : new Vector2(0, Math.Sign(d));
                var t = Sweep(solid, all, u, Math.Abs(d), axis);
                Translate(b, mine, u * t);
                if (t < Math.Abs(d) - 1e-6f)
                {
                    var v = b.velocity;
                    if (axis == 0 && v.x * d > 0)
                        v.x = 0;
                    if (axis == 1 && v.y * d > 0)
                        v.y = 0;
                    b.velocity = v;
                }
            }
            Depenetrate(b, mine, solid, all);
        }

        // How far the solid shapes can go along u (axis 0: x, 1: y) before a solid stops them. Obstacles
        // are narrowed by Slop across the motion, so sliding along a surface or over a seam does not catch;
        // a shape already touching one stops only when moving into it. Platforms stop only from above.
        static float Sweep(List<Collider2D> solid, List<Collider2D> all, Vector2 u, float dist, int axis)
        {
            var best = dist;
            foreach (var m in solid)
                foreach (var o in all)
                {
                    if (!Blocks(m, o))
                        continue;
                    var platform = o.gameObject.layer == PlatformLayer;
                    if (platform && u.y >= 0)
                        continue;
                    foreach (var ms in m.shapes)
                        foreach (var os in o.shapes)
                        {
                            var g = os.Grown(ms);
                            if (axis == 0)
                                g.e.y = Math.Max(g.e.y - Slop, 0);
                            else
                                g.e.x = Math.Max(g.e.x - Slop, 0);
                            var sep = g.Separation(ms.c, out var n);
                            if (sep < 1e-5f)
                            {
                                if (Vector2.Dot(u, n) < -1e-3f && !(platform && sep < -Slop))
                                    best = 0;
                                continue;
                            }
                            if (g.Ray(ms.c, u, best, out var t, out _))
                                best = Math.Min(best, t);
                        }
                }
            return best;
        }

        // A Dynamic body left inside a solid (placed there, or pushed into it) moves out the shortest way
        // and loses its velocity into the solid. Platforms are left alone.
        static void Depenetrate(Rigidbody2D b, List<Collider2D> mine, List<Collider2D> solid, List<Collider2D> all)
        {
            for (var pass = 0; pass < 4; pass++)
            {
                var worst = -Slop;
                var push = Vector2.zero;
                foreach (var m in solid)
                    foreach (var o in all)
                    {
                        if (!Blocks(m, o) || o.gameObject.layer == PlatformLayer)
                            continue;
                        var sep = Separation(m, o, out var n, out _);
                        if (sep < worst)
                        {
                            worst = sep;
                            push = n;
                        }
                    }
                if (worst >= -Slop)
                    return;
                Translate(b, mine, push * -worst);
                var into = Vector2.Dot(b.velocity, push);
                if (into < 0)
                    b.velocity -= push * into;
            }
        }

        static bool Blocks(Collider2D m, Collider2D o) =>
            !o.isTrigger && !SameBody(m, o) && !Physics2D.IsIgnored(m, o);

        static bool SameBody(Collider2D a, Collider2D b) => a.body != null && a.body == b.body;

        static bool Moves(Rigidbody2D b) => b != null && b.bodyType != RigidbodyType2D.Static;

        // The signed gap between two colliders (negative: overlap), the normal from b towards a and a
        // contact point between them.
        internal static float Separation(Collider2D a, Collider2D b, out Vector2 normal, out Vector2 point)
        {
            var best = float.PositiveInfinity;
            normal = Vector2.up;
            point = default;
            foreach (var sa in a.shapes)
                foreach (var sb in b.shapes)
                {
                    var sep = sb.Grown(sa).Separation(sa.c, out var n);
                    if (sep < best)
                    {
                        best = sep;
                        normal = n;
                        point = Shape.ContactPoint(sa, sb);
                    }
                }
            return best;
        }

        // a's shapes moved along u (a unit vector, or zero) up to distance against o. A start overlapping o,
        // or within the skin for a zero distance, hits at distance 0 with the contact normal.
        internal static bool ShapeCast(Collider2D a, Collider2D o, Vector2 u, float distance, out RaycastHit2D hit)
        {
            hit = default;
            var sep = Separation(a, o, out var n0, out var p0);
            if (sep <= 0 || (distance <= 0 && sep <= Skin))
            {
                hit = new RaycastHit2D { collider = o, point = p0, normal = n0, centroid = a.shapes[0].c };
                return true;
            }
            if (u == Vector2.zero || distance <= 0 || float.IsPositiveInfinity(sep))
                return false;
            var best = float.PositiveInfinity;
            foreach (var sa in a.shapes)
                foreach (var so in o.shapes)
                    if (so.Grown(sa).Ray(sa.c, u, Math.Min(distance, best), out var t, out var n) && t < best)
                    {
                        best = t;
                        var centre = sa.c + u * t;
                        hit = new RaycastHit2D
                        {
                            collider = o,
                            centroid = centre,
                            point = Shape.ContactPoint(new Shape(centre, sa.e, sa.r), so),
                            normal = n,
                            distance = t,
                            fraction = float.IsPositiveInfinity(distance) ? 0 : t / distance,
                        };
                    }
            return !float.IsPositiveInfinity(best);
        }

        // Pairs touching after the moves: trigger pairs (one a trigger, one on a Dynamic or Kinematic body)
        // when they overlap; solid pairs (one on a Dynamic body) within the skin, a platform only under the
        // other. Pairs on one body or ignored do not count. Then Exit, Enter and Stay messages.
        static void Contacts(List<Collider2D> all)
        {
            foreach (var c in colliders)
                c.contacts.Clear();
            foreach (var c in all)
                c.Refresh();
            var now = new Dictionary<(Collider2D, Collider2D), Pair>();
            for (var i = 0; i < all.Count; i++)
            {
                var a = all[i];
                for (var j = i + 1; j < all.Count; j++)
                {
                    var b = all[j];
                    var trigger = a.isTrigger || b.isTrigger;
                    if (trigger ? !Moves(a.body) && !Moves(b.body) : !Dynamic(a.body) && !Dynamic(b.body))
                        continue;
                    if (SameBody(a, b) || Physics2D.IsIgnored(a, b))
                        continue;
                    var sep = Separation(a, b, out var n, out var p);
                    if (sep > (trigger ? 0 : Skin))
                        continue;
                    if (!trigger && (OnPlatformWrongSide(b, n, sep) || OnPlatformWrongSide(a, -n, sep)))
                        continue;
                    now[(a, b)] = new Pair { trigger = trigger, point = p, normal = n };
                    if (!trigger)
                    {
                        a.contacts.Add(new ContactPoint2D { point = p, normal = n, collider = b });
                        b.contacts.Add(new ContactPoint2D { point = p, normal = -n, collider = a });
                    }
                }
            }
            var old = pairs;
            pairs = now;
            foreach (var kv in old)
                if (!now.TryGetValue(kv.Key, out var p) || p.trigger != kv.Value.trigger)
                    Send(kv.Key.Item1, kv.Key.Item2, kv.Value, "Exit");
            foreach (var kv in now)
                Send(kv.Key.Item1, kv.Key.Item2, kv.Value,
                    old.TryGetValue(kv.Key, out var was) && was.trigger == kv.Value.trigger ? "Stay" : "Enter");
        }

        static bool Dynamic(Rigidbody2D b) => b != null && b.bodyType == RigidbodyType2D.Dynamic;

        // A platform touches only what rests on it: the normal from it to the other points up.
        static bool OnPlatformWrongSide(Collider2D platform, Vector2 normalToOther, float sep) =>
            platform.gameObject.layer == PlatformLayer && (normalToOther.y <= 0.5f || sep < -0.05f);

        static void Send(Collider2D a, Collider2D b, Pair p, string phase)
        {
            if (p.trigger)
            {
                Deliver(a, "OnTrigger" + phase + "2D", b);
                Deliver(b, "OnTrigger" + phase + "2D", a);
                return;
            }
            Deliver(a, "OnCollision" + phase + "2D", Collision(a, b, p.point, p.normal, phase == "Exit"));
            Deliver(b, "OnCollision" + phase + "2D", Collision(b, a, p.point, -p.normal, phase == "Exit"));
        }

        static Collision2D Collision(Collider2D self, Collider2D other, Vector2 point, Vector2 normal, bool exit) =>
            new Collision2D
            {
                collider = other,
                otherCollider = self,
                relativeVelocity = Velocity(other) - Velocity(self),
                contacts = exit ? new ContactPoint2D[0] : new[] { new ContactPoint2D { point = point, normal = normal, collider = other } },
            };

        static Vector2 Velocity(Collider2D c) => c.body != null ? c.body.stepVelocity : Vector2.zero;

        // To the collider's object, and to its rigidbody's object when that is another one (as Unity does).
        static void Deliver(Collider2D self, string message, object arg)
        {
            var go = self.go;
            if (go == null)
                return;
            go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            var b = self.body;
            if (b != null && b.go != go)
                b.go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }
    }
}
