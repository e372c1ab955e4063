/*
 * AttackAction whose attack blows up the owner. It deals area damage around the owner, spawns a
 * pooled explosion effect, and then deals the owner damage equal to its current HP. OnStart
 * combines the TargetFilter entries into one flag value, which the explosion damage then uses.
 */
using BehaviorDesigner.Runtime;
using NEON.Framework;
using NEON.Game;
using NEON.Game.GameModes;
using NEON.Game.Managers;
using UnityEngine;

namespace NEON.Behaviors
{
    public class SuicideAttack : AttackAction
    {
        public SharedFloat ExplosionRadius = 2f;

        [PooledPrefabID] public SharedInt ExplosionPrefab;

        private HitPoints hp;

        public Factions[] TargetFilter;

        private Factions _targetFilter;

        public override void OnAwake()
        {
            base.OnAwake();
            hp = Owner.GetComponent<HitPoints>();
        }

        public override void OnStart()
        {
            base.OnStart();
            // Reset on every start so flags do not pile up across runs. An empty array leaves 0.
            _targetFilter = 0;
            foreach (var item in TargetFilter)
            {
                _targetFilter |= item;
            }
        }

        protected override void Attack(int i = 0)
        {
            // The third argument grows with the square of the radius, so a radius of 2 gives 2 * 2
            // * 50 = 200. The owner's own Collider2D is passed as well.
            ExplosionHelper.AddExplosion(new DamageInfo
            {
                damage = AttackDamage.Value,
                damageOrigin = transform.position,
                instigator = monster,
                targetFilter = _targetFilter
            }, ExplosionRadius.Value, ExplosionRadius.Value * ExplosionRadius.Value * 50, GetComponent<Collider2D>());
            Global.GetService<PoolsManager>().Spawn(ExplosionPrefab.Value, transform.position, true);
            // The damage equals CurrentHp at this moment, and the owner's own HitPoints is the
            // instigator. This comes after the explosion and the effect have used the owner's
            // position.
            hp.TakeDamage(new DamageInfo
            {
                damage = hp.CurrentHp,
                damageOrigin = transform.position,
                damageType = DamageType.Explosion,
                instigator = hp,
                targetFilter = Factions.Monster
            });
        }
    }
}
