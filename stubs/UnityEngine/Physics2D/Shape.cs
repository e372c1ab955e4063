// Stand-in for UnityEngine (Unity engine, 2D physics): collider shapes as rounded boxes and their geometry.
using System;

namespace UnityEngine
{
    // An axis-aligned box of half size e around c, grown by the radius r: a box (r 0), a circle (e 0)
    // or a capsule (e along one axis). Rotation is ignored. The sum of two such shapes is again one,
    // so a shape against a shape is a point (the first centre) against their sum (around the second).
    internal struct Shape
    {
        public Vector2 c;
        public Vector2 e;
        public float r;

        public Shape(Vector2 c, Vector2 e, float r)
        {
            this.c = c;
            this.e = e;
            this.r = r;
        }

        public Vector2 Min => new Vector2(c.x - e.x - r, c.y - e.y - r);
        public Vector2 Max => new Vector2(c.x + e.x + r, c.y + e.y + r);

        // This shape grown by another one's size, so the other's centre meets it where the two meet.
        public Shape Grown(Shape other) => new Shape(c, e + other.e, r + other.r);

        // Signed distance from p to the surface (negative inside), and the outward normal there.
        public float Separation(Vector2 p, out Vector2 n)
        {
            var d = p - c;
            var q = new Vector2(Mathf.Clamp(d.x, -e.x, e.x), Mathf.Clamp(d.y, -e.y, e.y));
            var off = d - q;
            var len = off.magnitude;
            if (len > 1e-6f)
            {
                n = off / len;
                return len - r;
            }
            // Inside the core box: out through the nearest side.
            float gx = e.x - Math.Abs(d.x), gy = e.y - Math.Abs(d.y);
            if (gx < gy)
            {
                n = new Vector2(d.x < 0 ? -1 : 1, 0);
                return -gx - r;
            }
            n = new Vector2(0, d.y < 0 ? -1 : 1);
            return -gy - r;
        }

        // Where two shapes touch: between the nearest points of their core boxes (the middle of their
        // common span on an axis where they overlap), moved out to each surface; the same for both sides.
        public static Vector2 ContactPoint(Shape a, Shape b)
        {
            Near(a.c.x, a.e.x, b.c.x, b.e.x, out var ax, out var bx);
            Near(a.c.y, a.e.y, b.c.y, b.e.y, out var ay, out var by);
            Vector2 qa = new Vector2(ax, ay), qb = new Vector2(bx, by);
            var d = qa - qb;
            var len = d.magnitude;
            if (len < 1e-6f)
                return qa;
            var dir = d / len;
            return (qa - dir * a.r + qb + dir * b.r) / 2;
        }

        static void Near(float ca, float ea, float cb, float eb, out float qa, out float qb)
        {
            float lo = Math.Max(ca - ea, cb - eb), hi = Math.Min(ca + ea, cb + eb);
            if (lo <= hi)
                qa = qb = (lo + hi) / 2;
            else if (ca < cb)
            {
                qa = ca + ea;
                qb = cb - eb;
            }
            else
            {
                qa = ca - ea;
                qb = cb + eb;
            }
        }

        // The first point where the ray o + u t (u a unit vector, 0 <= t <= max) enters the shape from
        // outside; the caller handles a start inside. Grazing rays miss.
        public bool Ray(Vector2 o, Vector2 u, float max, out float t, out Vector2 n)
        {
            var p = o - c;
            t = float.PositiveInfinity;
            n = -u;
            Slab(p, u, new Vector2(e.x + r, e.y), ref t, ref n);
            if (r > 0)
            {
                Slab(p, u, new Vector2(e.x, e.y + r), ref t, ref n);
                for (var sx = -1; sx <= 1; sx += 2)
                    for (var sy = -1; sy <= 1; sy += 2)
                        Corner(p, u, new Vector2(sx * e.x, sy * e.y), ref t, ref n);
            }
            return t <= max;
        }

        void Slab(Vector2 p, Vector2 u, Vector2 h, ref float best, ref Vector2 n)
        {
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            var nn = -u;
            for (var axis = 0; axis < 2; axis++)
            {
                float pi = axis == 0 ? p.x : p.y, ui = axis == 0 ? u.x : u.y, hi = axis == 0 ? h.x : h.y;
                if (Math.Abs(ui) < 1e-9f)
                {
                    if (Math.Abs(pi) >= hi)
                        return;
                    continue;
                }
                float t1 = (-hi - pi) / ui, t2 = (hi - pi) / ui;
                if (t1 > t2)
                    (t1, t2) = (t2, t1);
                if (t1 > tmin)
                {
                    tmin = t1;
                    nn = axis == 0 ? new Vector2(-Math.Sign(ui), 0) : new Vector2(0, -Math.Sign(ui));
                }
                tmax = Math.Min(tmax, t2);
            }
            if (tmin >= tmax || tmax < 0 || tmin >= best)
                return;
            best = Math.Max(tmin, 0);
            n = nn;
        }

        void Corner(Vector2 p, Vector2 u, Vector2 k, ref float best, ref Vector2 n)
        {
            var d = p - k;
            var b = Vector2.Dot(d, u);
            var cc = d.sqrMagnitude - r * r;
            var disc = b * b - cc;
            if ((cc > 0 && b > 0) || disc < 0)
                return;
            var t = Math.Max(-b - (float)Math.Sqrt(disc), 0);
            if (t >= best)
                return;
            best = t;
            n = ((d + u * t) / r).normalized;
        }
    }
}
