/*
 * Deals one hit of configured damage to the Killable found on the owning object or its children,
 * then succeeds at once.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Game;
using UnityEngine;
using NEON.Framework.GamePlay;
using NEON.Game.Managers;
using Type = System.Type;

namespace NEON.Behaviors
{
    public class DeductHP : Action
    {
        public SharedFloat amount;
        public Tag damageElement;
        [Range(0, 1)] public float elementHeatPercent;
        public DamageType dt = DamageType.Melee;
        private Killable hps;

        public override void OnStart()
        {
            base.OnStart();
            // The lookup includes children. If no Killable is found, nothing happens and the task
            // still succeeds.
            hps = Owner.GetComponentInChildren<Killable>();

            // The damage comes from the owner at its own position, and Factions.All keeps it from
            // being filtered out by faction.
            if (hps)
                hps.TakeDamage(new DamageInfo()
                {
                    damage = amount.Value, damageOrigin = transform.position, damageType = dt,
                    element = damageElement, ElementHeat = elementHeatPercent, instigator = Owner,
                    targetFilter = Factions.All
                });
        }

        public override TaskStatus OnUpdate()
        {
            return TaskStatus.Success;
        }
    }
}
