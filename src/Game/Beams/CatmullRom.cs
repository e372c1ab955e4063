using System.Collections.Generic;
using UnityEngine;

namespace NEON.Game.Beams
{
    public class CatmullRom
    {
        public CatmullRom(List<Vector3> points, int resolution, bool closedLoop)
        {
            throw new System.NotImplementedException("area G");
        }

        public void Update(List<Vector3> points)
        {
            throw new System.NotImplementedException("area G");
        }

        public CatmullRomPoint[] GetPoints()
        {
            throw new System.NotImplementedException("area G");
        }
    }
}
