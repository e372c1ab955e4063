// Stand-in for UnityEngine (rendering, animation and particles): a line renderer holding its points, width and colours.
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
        public void BakeMesh(Mesh mesh, bool useTransform) => throw new NotImplementedException("area G");
    }
}
