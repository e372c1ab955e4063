using UnityEngine;

namespace NEON.Game
{
    public class MonsterActor : NPActor
    {
        public GameObject AttackSign;
        public bool isTrackable;
        public bool IgnorLoot;

        protected HitPoints hp;

        protected virtual void Awake()
        {
            throw new System.NotImplementedException("area B");
        }

        protected virtual void FixedUpdate()
        {
            throw new System.NotImplementedException("area B");
        }
    }
}
