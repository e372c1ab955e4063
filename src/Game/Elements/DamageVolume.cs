/*
 * Applies repeated damage to Killable objects touching its 2D collider. A target found by
 * OnTriggerEnter2D, or by the periodic zero-distance Cast in CheckOverlap, gets its own coroutine
 * that calls TakeDamage every damageDelay seconds until OnTriggerExit2D stops it. damageTimers
 * maps each collider to its coroutine, so a target already tracked is skipped. OnDisable stops
 * every coroutine and clears the map.
 */
using NEON.Framework;
using UnityEngine;

namespace NEON.Game.Elements
{
    public class DamageVolume : MonoBehaviour
    {
        /// <summary>
        /// A key's presence is what stops a second damage coroutine from starting for the same
        /// collider.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<Collider2D, Coroutine> damageTimers = new();

        /// <summary>
        /// Shared Cast buffer; at most 10 hits are reported per check, and further overlaps are not
        /// seen on that tick.
        /// </summary>
        private readonly RaycastHit2D[] _result = new RaycastHit2D[10];
        private Collider2D collider;
        public float damage;
        public float damageDelay;
        public DamageType damageType;
        private WaitForSeconds delay;
        public Framework.GamePlay.Tag element;
        public float ElementHeatPercent = 1;
        public Factions targetFilter;

        private void Awake()
        {
            collider = GetComponent<Collider2D>();
            // Built once in Awake, so a later change to damageDelay does not change the wait.
            delay = new WaitForSeconds(damageDelay);
        }

        System.Collections.IEnumerator CheckOverlap()
        {
            while (true)
            {
                // A cast of zero distance reports colliders already overlapping this one, so
                // targets that were inside before the component was enabled still get a timer.
                var overlapCount = collider.Cast(Vector2.zero, _result, 0f, false);
                for (var i = 0; i < overlapCount; i++)
                {
                    var result = _result[i];
                    OnTriggerEnter2D(result.collider);

                }
                yield return delay;
            }
        }
        private void OnEnable()
        {
            StartCoroutine(CheckOverlap());
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other == null) return; //can happen when object gets destroyed while it's enumerating. Just ignore it.
            if (damageTimers.ContainsKey(other)) return; //already tracking this target, ignore it.
            if (!other.TryGetComponent<Killable>(out var killable)) return;

            var dtimer = StartCoroutine(takeDamageOverTime(killable));
            damageTimers.Add(other, dtimer);
        }

        System.Collections.IEnumerator takeDamageOverTime(Killable killable)
        {
            // Built once per target; only damageOrigin is refreshed each tick, so it follows the
            // volume as it moves. Example: damage 20 with ElementHeatPercent 0.5 gives ElementHeat
            // 10.
            DamageInfo damage = new DamageInfo()
            {
                damage = this.damage,
                damageType = damageType,
                element = element,
                instigator = this,
                targetFilter = targetFilter,
                ElementHeat = this.damage * ElementHeatPercent
            };
            while (true)
            {
                damage.damageOrigin = transform.position;
                killable.TakeDamage(damage);
                yield return delay;
            }
        }
        private void OnDisable()
        {
            StopAllCoroutines();
            // After re-enable, targets still inside are picked up again by the next CheckOverlap,
            // because their keys are gone.
            damageTimers.Clear();
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            if (!damageTimers.TryGetValue(other, out var dtimer)) return; //not tracking this target, ignore it
            if (dtimer != null) StopCoroutine(dtimer);
            damageTimers.Remove(other);
        }
    }
}
