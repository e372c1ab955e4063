/*
 * A serializable value that holds a position together with a tangent vector and a normal vector.
 * The constructor sets all three.
 */
using UnityEngine;
namespace NEON.Game.Beams { 
    [System.Serializable]
    public struct CatmullRomPoint
    {
        public Vector3 position;
        public Vector3 tangent;
        public Vector3 normal;

        public CatmullRomPoint(Vector3 position, Vector3 tangent, Vector3 normal)
        {
            this.position = position;
            this.tangent = tangent;
            this.normal = normal;
        }
    }
}
