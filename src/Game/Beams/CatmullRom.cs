using System.Collections.Generic;
using UnityEngine;

namespace NEON.Game.Beams
{
    /// <summary>
    /// A Catmull-Rom spline through the given points: resolution samples per segment, each with
    /// its position, tangent and normal (the tangent turned a quarter left in the XY plane). An
    /// open spline ends on the last point; a closed one runs from the last point back to the first.
    /// </summary>
    public class CatmullRom
    {
        private readonly int resolution;
        private readonly bool closedLoop;
        private List<Vector3> points;
        private CatmullRomPoint[] splinePoints;

        public CatmullRom(List<Vector3> points, int resolution, bool closedLoop)
        {
            this.resolution = Mathf.Max(resolution, 1);
            this.closedLoop = closedLoop;
            Update(points);
        }

        public void Update(List<Vector3> points)
        {
            this.points = points;
            var count = points.Count;
            var segments = closedLoop ? count : count - 1;
            if (count < 2)
            {
                splinePoints = points.ConvertAll(p => new CatmullRomPoint(p, Vector3.zero, Vector3.zero)).ToArray();
                return;
            }

            splinePoints = new CatmullRomPoint[segments * resolution + (closedLoop ? 0 : 1)];
            for (var s = 0; s < segments; s++)
            {
                var (p0, p1, p2, p3) = (Point(s - 1), Point(s), Point(s + 1), Point(s + 2));
                for (var j = 0; j < resolution; j++)
                    splinePoints[s * resolution + j] = Sample(p0, p1, p2, p3, (float)j / resolution);
            }

            if (!closedLoop)
                splinePoints[splinePoints.Length - 1] = Sample(Point(count - 3), Point(count - 2), Point(count - 1), Point(count), 1);
        }

        public CatmullRomPoint[] GetPoints()
        {
            return splinePoints;
        }

        /// <summary>
        /// The i-th control point; an open spline repeats its end points beyond them.
        /// </summary>
        private Vector3 Point(int i)
        {
            var count = points.Count;
            return closedLoop ? points[(i % count + count) % count] : points[Mathf.Clamp(i, 0, count - 1)];
        }

        private static CatmullRomPoint Sample(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            var a = 2 * p0 - 5 * p1 + 4 * p2 - p3;
            var b = -p0 + 3 * p1 - 3 * p2 + p3;
            var position = 0.5f * (2 * p1 + (p2 - p0) * t + a * (t * t) + b * (t * t * t));
            var tangent = (0.5f * (p2 - p0 + 2 * a * t + 3 * b * (t * t))).normalized;
            return new CatmullRomPoint(position, tangent, new Vector3(-tangent.y, tangent.x, 0));
        }
    }
}
