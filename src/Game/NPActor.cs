using UnityEngine;

namespace NEON.Game
{
    public class NPActor : Actor
    {
        public GameObject Target => throw new System.NotImplementedException("area B");

        public GameObject GetTarget()
        {
            throw new System.NotImplementedException("area B");
        }

        public void SetTarget(GameObject target)
        {
            throw new System.NotImplementedException("area B");
        }

        public Vector3 GetTargetPosition()
        {
            throw new System.NotImplementedException("area B");
        }
    }
}
