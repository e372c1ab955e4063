/*
 * Routes hits from a trigger collider to its Killable. Without a Killable, it applies pushback to
 * an assigned Rigidbody2D and adds element heat instead.
 */
using NEON.Game.Elements;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;

namespace NEON.Game
{
    [RequireComponent(typeof(Collider2D))]
    [TypeInfoBox("Killable 和 RigidBody 只需要配置其中一个")]
    public class Hitbox : MonoBehaviour
    {
        public bool isPlayerHitBox = false;
        public bool IgnoreMonsterBullet;
        public bool IgnorePlayerBullet;
        public Killable killable;
        public UnityAction OnHitCallback;
        public Rigidbody2D rb;

        private Collider2D _col;

        public Collider2D Collider
        {
            get
            {
                if (!_col) _col = GetComponent<Collider2D>();
                return _col;
            }
        }

        private void Awake()
        {
            // Forced to a trigger, the same condition SetupHitboxes checks for.
            GetComponent<Collider2D>().isTrigger = true;
        }

        private void Start()
        {
            gameObject.layer = 4;
        }

        public static void SetupHitboxes(Component parentObject, Killable killable, bool isPlayerHitBox = false)
        {
            // Only colliders already on layer 4 and set as triggers get a Hitbox. The flag is only
            // ever turned on, never cleared.
            foreach (Collider2D col in parentObject.GetComponentsInChildren<Collider2D>())
            {
                if (col.gameObject.layer == 4 && col.isTrigger)
                {
                    Hitbox hitbox = col.GetOrAddComponent<Hitbox>();
                    hitbox.killable = killable;
                    if (isPlayerHitBox) { hitbox.isPlayerHitBox = true; }
                }
            }
        }

        public virtual bool TakeDamage(DamageInfo damage)
        {
            // A Killable takes priority, and its result is returned as is. The Rigidbody2D path
            // runs only when no Killable is assigned.
            if (killable)
            {
                OnHitCallback?.Invoke();
                return killable.TakeDamage(damage);
            }

            // Needs a non-zero force vector, so a forceless hit on a Killable-less hitbox returns
            // false.
            if (rb && damage.forceVector != Vector2.zero)
            {
                OnHitCallback?.Invoke();
                Killable.ApplyPushbackNoKillable(rb, damage);

                Element target;
                // Heat is added only when the element's tag matches the damage's element.
                if (rb.TryGetComponentInChildren(out target) && target.tag == damage.element)
                {
                    target.Heat += damage.ElementHeat;
                }

                // The ignore flags are checked after pushback is applied, so the push still
                // happens while false is returned.
                if (IgnoreMonsterBullet && damage.targetFilter.HasFlag(Factions.Player))
                {
                    return false;
                }
                if (IgnorePlayerBullet && damage.targetFilter.HasFlag(Factions.Monster))
                {
                    return false;
                }
                return true;
            }

            return false;
        }
    }
}
