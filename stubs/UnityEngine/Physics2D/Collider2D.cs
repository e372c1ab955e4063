// Stand-in for UnityEngine (Unity engine, 2D physics): colliders with their shape data and world bounds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public PhysicsMaterial2D sharedMaterial;

        // Refreshed by World when the collider takes part: world shapes and the attached body.
        internal Shape[] shapes = new Shape[0];
        internal Rigidbody2D body;
        // Solid contacts of the last step, normals pointing at this collider.
        internal readonly List<ContactPoint2D> contacts = new List<ContactPoint2D>();

        protected Collider2D()
        {
            World.Register(this);
        }

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        // The world AABB of the shape (rotation ignored).
        public Bounds bounds
        {
            get
            {
                Refresh();
                if (shapes.Length == 0)
                    return new Bounds(transform.position, Vector3.zero);
                Vector2 min = shapes[0].Min, max = shapes[0].Max;
                foreach (var s in shapes)
                {
                    min = new Vector2(Math.Min(min.x, s.Min.x), Math.Min(min.y, s.Min.y));
                    max = new Vector2(Math.Max(max.x, s.Max.x), Math.Max(max.y, s.Max.y));
                }
                return new Bounds((Vector3)((min + max) / 2) + new Vector3(0, 0, transform.position.z), max - min);
            }
        }

        internal void Refresh() => shapes = Shapes();

        internal abstract Shape[] Shapes();

        // The world centre (offset included) and |lossyScale|.
        internal Vector2 Centre => transform.TransformPoint(offset);

        internal Vector2 Scale
        {
            get
            {
                var s = transform.lossyScale;
                return new Vector2(Math.Abs(s.x), Math.Abs(s.y));
            }
        }

        public bool OverlapPoint(Vector2 point)
        {
            if (!isActiveAndEnabled)
                return false;
            Refresh();
            foreach (var s in shapes)
                if (s.Separation(point, out _) <= 0)
                    return true;
            return false;
        }

        // Casts this collider's shape; a zero direction or distance returns what it overlaps (touching
        // within the contact skin counts). Triggers are hit, on all layers.
        public int Cast(Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, bool ignoreSiblingColliders = true)
        {
            if (!Prepare())
                return 0;
            var u = direction.normalized;
            if (u == Vector2.zero)
                distance = 0;
            var hits = new List<RaycastHit2D>();
            foreach (var o in World.Active())
            {
                if (o == this || (ignoreSiblingColliders && body != null && o.body == body))
                    continue;
                if (World.ShapeCast(this, o, u, distance, out var hit))
                    hits.Add(hit);
            }
            Physics2D.Sort(hits);
            return Physics2D.Fill(hits, results);
        }

        public int OverlapCollider(ContactFilter2D contactFilter, Collider2D[] results)
        {
            if (!Prepare())
                return 0;
            var found = new List<(Collider2D c, float d)>();
            foreach (var o in World.Active())
            {
                if (o == this || (body != null && o.body == body) || (o.isTrigger && !contactFilter.useTriggers) ||
                    (contactFilter.useLayerMask && (contactFilter.layerMask & (1 << o.gameObject.layer)) == 0))
                    continue;
                var sep = World.Separation(this, o, out _, out _);
                if (sep <= World.Skin)
                    found.Add((o, sep));
            }
            found.Sort((a, b) => a.d.CompareTo(b.d));
            var n = Math.Min(found.Count, results.Length);
            for (var i = 0; i < n; i++)
                results[i] = found[i].c;
            return n;
        }

        // A disabled or inactive collider finds nothing.
        bool Prepare()
        {
            if (!isActiveAndEnabled)
                return false;
            body = attachedRigidbody;
            Refresh();
            return shapes.Length > 0;
        }

        public int GetContacts(ContactPoint2D[] results)
        {
            var n = Math.Min(contacts.Count, results.Length);
            contacts.CopyTo(0, results, 0, n);
            return n;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Shape[] Shapes()
        {
            var k = Scale;
            return new[] { new Shape(Centre, new Vector2(size.x * k.x / 2, size.y * k.y / 2), 0) };
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Shape[] Shapes()
        {
            var k = Scale;
            return new[] { new Shape(Centre, Vector2.zero, radius * Math.Max(k.x, k.y)) };
        }
    }

    public enum CapsuleDirection2D { Vertical, Horizontal }

    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(0.5f, 1f);
        public CapsuleDirection2D direction;

        internal override Shape[] Shapes()
        {
            var k = Scale;
            float w = size.x * k.x, h = size.y * k.y;
            var s = direction == CapsuleDirection2D.Vertical
                ? new Shape(Centre, new Vector2(0, Math.Max(h / 2 - w / 2, 0)), w / 2)
                : new Shape(Centre, new Vector2(Math.Max(w / 2 - h / 2, 0), 0), h / 2);
            return new[] { s };
        }
    }

    // The union of the other colliders on its object (Unity's "used by composite"): while the composite
    // is enabled they take part only through it, with its isTrigger; its own offset is not used.
    public class CompositeCollider2D : Collider2D
    {
        internal override Shape[] Shapes()
        {
            var list = new List<Shape>();
            foreach (var c in GetComponents<Collider2D>())
                if (!(c is CompositeCollider2D) && c.enabled)
                    list.AddRange(c.Shapes());
            return list.ToArray();
        }
    }
}
