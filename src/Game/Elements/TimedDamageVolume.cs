/*
 * Pulses damage. While enabled, every damageDelay seconds it damages each Killable overlapping its
 * collider and replays all child particle systems. All targets share one tick and one DamageInfo.
 * OnEnable rebuilds the delay and the DamageInfo, so inspector changes take effect on re-enable.
 */
using NEON.Framework;
using UnityEngine;

namespace NEON.Game.Elements
{
    public class TimedDamageVolume : MonoBehaviour
    {
        /// <summary>
        /// Overlap buffer; only the first 10 overlapping colliders are damaged on each tick.
        /// </summary>
        private readonly Collider2D[] _result = new Collider2D[10];
        private Collider2D collider;
        public float damage;
        public float damageDelay;
        public DamageType damageType;
        private WaitForSeconds delay;
        private DamageInfo dinfo;
        public Framework.GamePlay.Tag element;
        public float ElementHeatPercent = 1;
        public Factions targetFilter;
        ParticleSystem[] childEffects;

        void OnEnable()
        {
            delay = new WaitForSeconds(damageDelay);
            dinfo = new DamageInfo()
            {
                damage = this.damage,
                damageType = damageType,
                element = element,
                instigator = this,
                targetFilter = targetFilter,
                ElementHeat = this.damage * ElementHeatPercent
            };
            collider = GetComponent<Collider2D>();
            StartCoroutine(CheckOverlap());
        }

        private void Awake()
        {
            // The true argument also collects particle systems on children that are inactive at
            // Awake.
            childEffects = GetComponentsInChildren<ParticleSystem>(true);
        }

        private System.Collections.IEnumerator CheckOverlap()
        {
            while (true)
            {
                dinfo.damageOrigin = transform.position;
                // Colliders on any layer, including triggers, count as overlaps; targetFilter is
                // only passed along inside DamageInfo.
                var overlapCount = collider.OverlapCollider(default(ContactFilter2D).NoFilter(), _result);
                for (var i = 0; i < overlapCount; i++)
                    if (_result[i].TryGetComponent<Killable>(out var killable))
                        killable.TakeDamage(dinfo);
                
                foreach (var effect in childEffects)
                {
                    effect.Play();
                }
                yield return delay;
            }
        }
    }
}
