using UnityEngine;

namespace NEON.Game
{
    /// <summary>
    /// A non-player actor with one target object.
    /// </summary>
    public class NPActor : Actor
    {
        private GameObject target;

        public GameObject Target => target;

        public GameObject GetTarget()
        {
            return target;
        }

        /// <summary>
        /// Null clears the target.
        /// </summary>
        public void SetTarget(GameObject target)
        {
            this.target = target;
        }

        /// <summary>
        /// Without a target this is the actor's own position.
        /// </summary>
        public Vector3 GetTargetPosition()
        {
            return target ? target.transform.position : transform.position;
        }
    }
}
