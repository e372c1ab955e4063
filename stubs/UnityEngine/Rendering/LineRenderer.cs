// Stand-in for UnityEngine (rendering, animation and particles): a line renderer holding its points, width and colours, and baking them into a mesh.
using System;

namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        public bool useWorldSpace = true;
        public float widthMultiplier = 1f;
        public Color startColor = Color.white, endColor = Color.white;
        [SerializeField] Vector3[] positions = { Vector3.zero, new Vector3(0, 0, 1) };

        public int positionCount
        {
            get => positions.Length;
            set => Array.Resize(ref positions, Math.Max(value, 0));
        }

        // Only the first positionCount points are taken.
        public void SetPositions(Vector3[] points) => Array.Copy(points, positions, Math.Min(points.Length, positions.Length));

        public int GetPositions(Vector3[] points)
        {
            var n = Math.Min(points.Length, positions.Length);
            Array.Copy(positions, points, n);
            return n;
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
        // The line as a strip of quads widthMultiplier wide: two vertices across each point (at right angles
        // to the line there, in the XY plane), two triangles a segment. useTransform gives world space,
        // otherwise the renderer's local space.
        public void BakeMesh(Mesh mesh, bool useTransform)
        {
            var n = positions.Length;
            var points = new Vector3[n];
            for (var i = 0; i < n; i++)
                points[i] = useWorldSpace == useTransform ? positions[i]
                    : useTransform ? transform.TransformPoint(positions[i]) : transform.InverseTransformPoint(positions[i]);
            var vertices = new Vector3[n * 2];
            for (var i = 0; i < n; i++)
            {
                var along = (points[Math.Min(i + 1, n - 1)] - points[Math.Max(i - 1, 0)]).normalized;
                var across = new Vector3(-along.y, along.x, 0) * (widthMultiplier / 2);
                vertices[i * 2] = points[i] + across;
                vertices[i * 2 + 1] = points[i] - across;
            }
            var triangles = new int[Math.Max(n - 1, 0) * 6];
            for (var i = 0; i < n - 1; i++)
            {
                var v = i * 2;
                new[] { v, v + 2, v + 1, v + 1, v + 2, v + 3 }.CopyTo(triangles, i * 6);
            }
            mesh.vertices = vertices;
            mesh.triangles = triangles;
        }
    }
}
