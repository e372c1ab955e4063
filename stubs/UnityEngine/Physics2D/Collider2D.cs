// Stand-in for UnityEngine (Unity engine, 2D physics): colliders with their shape data and world bounds.
using System;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public PhysicsMaterial2D sharedMaterial;

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        public Bounds bounds
        {
            get
            {
                var t = transform;
                var s = t.lossyScale;
                var r = t.rotation * Vector3.right;
                float c = r.x, n = r.y;
                var p = t.position + t.rotation * new Vector3(offset.x * s.x, offset.y * s.y, 0);
                var ext = Extents(new Vector2(Math.Abs(s.x), Math.Abs(s.y)), Math.Abs(c), Math.Abs(n));
                return new Bounds(new Vector3(p.x, p.y, t.position.z), new Vector3(ext.x * 2, ext.y * 2, 0));
            }
        }

        // Half size of the world AABB around the shape centre, given |scale| and |cos|, |sin| of the z rotation.
        internal abstract Vector2 Extents(Vector2 scale, float cos, float sin);

        internal static Vector2 BoxExtents(float hx, float hy, float cos, float sin) =>
            new Vector2(cos * hx + sin * hy, sin * hx + cos * hy);

        public bool OverlapPoint(Vector2 point) => throw new NotImplementedException("area B");
        public int Cast(Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, bool ignoreSiblingColliders = true) => throw new NotImplementedException("area B");
        public int OverlapCollider(ContactFilter2D contactFilter, Collider2D[] results) => throw new NotImplementedException("area B");
        public int GetContacts(ContactPoint2D[] contacts) => throw new NotImplementedException("area B");
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public float edgeRadius;

        internal override Vector2 Extents(Vector2 scale, float cos, float sin)
        {
            var e = BoxExtents(size.x * scale.x / 2, size.y * scale.y / 2, cos, sin);
            return new Vector2(e.x + edgeRadius, e.y + edgeRadius);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Vector2 Extents(Vector2 scale, float cos, float sin)
        {
            var r = radius * Math.Max(scale.x, scale.y);
            return new Vector2(r, r);
        }
    }

    public enum CapsuleDirection2D { Vertical, Horizontal }

    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(0.5f, 1f);
        public CapsuleDirection2D direction;

        internal override Vector2 Extents(Vector2 scale, float cos, float sin)
        {
            float w = size.x * scale.x, h = size.y * scale.y;
            bool vertical = direction == CapsuleDirection2D.Vertical;
            var r = (vertical ? w : h) / 2;
            var half = Math.Max((vertical ? h : w) / 2 - r, 0);
            // The segment between the two cap centres, rotated, grown by the radius.
            var seg = vertical ? BoxExtents(0, half, cos, sin) : BoxExtents(half, 0, cos, sin);
            return new Vector2(seg.x + r, seg.y + r);
        }
    }

    public class CompositeCollider2D : Collider2D
    {
        internal override Vector2 Extents(Vector2 scale, float cos, float sin) => throw new NotImplementedException("area B");
    }
}
