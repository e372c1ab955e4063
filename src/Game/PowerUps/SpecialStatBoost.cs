/*
 * A StatBoost with two hooks for extra effects, both empty here. AddSpecialStat runs after the
 * normal pickup, and ReMoveSpecialStat runs before the normal revoke.
 */
using Sirenix.OdinInspector;
using NEON.Framework;
using NEON.Game.GameModes;
using NEON.Game.Managers;
using UnityEngine;
using UnityEngine.Serialization;

namespace NEON.Game.PowerUps
{
    public class SpecialStatBoost : StatBoost
    {
        public SpecialStatBoost()
        {
            
        }
        public bool isUnique = false;
        public SpecialStatTypes Types = SpecialStatTypes.None;
        public override void PickItUp(Pickup p, Actor actor)
        {
            // Same bomb removal as in StatBoost.PickItUp, done before the base call.
            if (ps.StatBoostIsBomb)
                p.GetComponentInChildren<TimingBomb>()?.Despawn();

            base.PickItUp(p, actor);
            AddSpecialStat();
        }

        public override Pickup RevokePickup(Vector3 pos, Transform parent)
        {
            // Special stats are removed before the base revokes the attributes and drops the
            // pickup.
            ReMoveSpecialStat();
            return base.RevokePickup(pos, parent);
        }

        public virtual void AddSpecialStat()
        {
        }

        public virtual void ReMoveSpecialStat()
        {
        }
    }
}
