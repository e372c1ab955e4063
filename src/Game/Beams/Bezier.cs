using System.Collections.Generic;
using UnityEngine;

namespace NEON.Game.Beams
{
    /// <summary>
    /// Bezier curves of any number of control points.
    /// </summary>
    public static class Bezier
    {
        /// <summary>
        /// The point at t (0 to 1) on the curve of the nodes, as the sum of the nodes weighted by
        /// their Bernstein polynomials, without allocating.
        /// </summary>
        public static Vector2 EvaluateNonAlloc(float t, List<Vector2> nodes)
        {
            var n = nodes.Count - 1;
            var result = Vector2.zero;
            var binomial = 1f;
            for (var i = 0; i <= n; i++)
            {
                result += nodes[i] * (binomial * Mathf.Pow(t, i) * Mathf.Pow(1 - t, n - i));
                binomial = binomial * (n - i) / (i + 1);
            }

            return result;
        }
    }
}
