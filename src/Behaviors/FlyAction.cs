using System;
using UnityEngine;

namespace NEON.Behaviors
{
    /// <summary>
    /// Flies toward the point GetTarget picks.
    /// </summary>
    public class FlyAction : MovementAction
    {
        protected virtual Vector2 GetTarget()
        {
            throw new NotImplementedException("area D");
        }

        protected override void MovementUpdate()
        {
            throw new NotImplementedException("area D");
        }

        public override void OnFixedUpdate()
        {
            throw new NotImplementedException("area D");
        }
    }
}
