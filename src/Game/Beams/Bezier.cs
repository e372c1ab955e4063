using System.Collections.Generic;
using UnityEngine;

namespace NEON.Game.Beams
{
    public static class Bezier
    {
        public static Vector2 EvaluateNonAlloc(float t, List<Vector2> nodes)
        {
            throw new System.NotImplementedException("area G");
        }
    }
}
