/*
 * Health for non-player Killables. Each hit is adjusted by the wound settings and subtracted from
 * CurrentHp. It then either spawns a blood splatter on death or plays a hit flash, with an
 * optional stun. IsAlive has a side effect: the first time HP reaches zero it disables the
 * component and sends the die event. Later checks then fail at once because the component is
 * disabled.
 */
using System.Collections;
using BehaviorDesigner.Runtime;
using FMODUnity;
using NEON.Framework;
using NEON.Game.Managers;
using NEON.UnityExtensions;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace NEON.Game
{
    public class HitPoints : Killable
    {
        public bool useColor;
        [EnableIf("useColor")]
        public Color color;

        public float CurrentHp = 500;
        public float MaxHp = 500;
        ColorChanger cc;

        [Range(0, 2)]
        public float WoundFactor = 0.0f;
        public WoundFlag WoundType;

        public float BloodSpreadAngle = 5;
        public Vector2 BloodSpreadSizeMax = new Vector2(1.2f, 2f);
        public Vector2 BloodSpreadSizeMin = new Vector2(1.0f, 1.2f);
        public bool EnableSplatterColor;
        [EnableIf("EnableSplatterColor")]
        public Color SplatterColor;
        public bool EnableChangeId;
        [EnableIf("EnableChangeId")]
        public int ExplodePrefabId;

        private float lastTimeSendDieEvent = float.NegativeInfinity;

        /// <summary>
        /// Uses five times the remaining HP and all factions, so the hit passes any faction filter.
        /// </summary>
        public override void ForceDie()
        {
            TakeDamage(new DamageInfo()
            {
                damage = CurrentHp * 5,
                instigator = this,
                targetFilter = Factions.All
            });
        }


        protected override bool DeductHP(DamageInfo damage)
        {
            if (!IsAlive())
            {
                return false;
            }

            // The wound term is the square of AttackLevel times WoundFactor. For example,
            // AttackLevel 2 and WoundFactor 1.5 give 9, so under DamageReduction a 20-damage hit
            // deals 11.
            float woundModifier = 0f;
            switch (WoundType)
            {
                case WoundFlag.DamageReduction:
                    woundModifier = -1f * Mathf.Pow(damage.AttackLevel * WoundFactor, 2);
                    break;
                case WoundFlag.DamageIncrease:
                    woundModifier = 1f * Mathf.Pow(damage.AttackLevel * WoundFactor, 2);
                    break;
                case WoundFlag.NoDamage:
                    damage.damage = 0;
                    woundModifier = 0;
                    break;
            }


            // Clamped so a large reduction cannot heal.
            var damageValue = Mathf.Max(damage.damage + woundModifier, 0);
            CurrentHp -= damageValue;
            RuntimeManager.PlayOneShotAttached("event:/SFX/Hit/Monster/General", gameObject);

            // This second check is where a lethal hit disables the component and sends the die
            // event.
            if (!IsAlive())
            {
                // Picks a random prefab from the "Splatters" list and parents it to the enclosing
                // RoomMB. It is aimed along the hit's force, then given a random scale between the
                // min and max sizes and a tilt within ±BloodSpreadAngle.
                var splatter = Instantiate(Global.GetDataAsset<PrefabList>("Splatters").values.RandomElement(),
                    transform.position, Quaternion.identity, GetComponentInParent<RoomMB>().transform);
                splatter.transform.SetDirection2D(damage.forceVector.normalized);

                splatter.transform.localScale = new Vector2(
                    Random.Range(BloodSpreadSizeMin.x, BloodSpreadSizeMax.x),
                    Random.Range(BloodSpreadSizeMin.y, BloodSpreadSizeMax.y));

                splatter.transform.Rotate(Vector3.forward, Random.Range(-BloodSpreadAngle, BloodSpreadAngle));
                if (EnableSplatterColor)
                    splatter.GetComponent<SpriteRenderer>().color = SplatterColor;
            }
            else
            {
                if (cc == null)
                {
                    cc = Global.GetService<ColorChanger>();
                }

                // Adds a SpriteColorDelegate if none exists, so the flash has a target.
                if (!this.TryGetComponentInChildren(out SpriteColorDelegate scd))
                {
                    scd = gameObject.AddComponent<SpriteColorDelegate>();
                }

                cc.ApplyColorGradientSprite(scd, cc.OnHitCGradient, cc.OnHitDuration);
            }

            if (damage.damageType == DamageType.Stun)
            {
                StartCoroutine(Stun());
            }

            return true;
        }

        IEnumerator Stun()
        {
            // Needs a BehaviorTree, Rigidbody2D and Mover on this object and an Animator and
            // SpriteColorDelegate in children. It freezes AI, animation and movement and shows a
            // yellow tint for half a second.
            SpriteColorDelegate scd = GetComponentInChildren<SpriteColorDelegate>();
            var (bt, rb, mover) = this.GetComponents<BehaviorTree, Rigidbody2D, Mover>();
            Animator anim = GetComponentInChildren<Animator>();
            bt.enabled = false;
            anim.enabled = false;
            mover.enabled = false;
            rb.velocity = Vector2.zero;
            scd.DamageColor = new Color(0.83f, 0.76f, 0.00f);
            yield return new WaitForSeconds(0.5f);
            // A fully transparent DamageColor clears the stun tint.
            scd.DamageColor = new Color(0, 0, 0, 0);
            bt.enabled = true;
            anim.enabled = true;
            mover.enabled = true;
        }

        protected override bool IsAlive()
        {
            if (!enabled) return false;
            if (CurrentHp <= 0)
            {
                enabled = false;
                SendDieEvent();
                return false;
            }

            return true;
        }

        public float GetHPPercent()
        {
            return CurrentHp / MaxHp;
        }

        public void DestroyGameObject()
        {
            Destroy(gameObject);
        }

        public void SendHurtEvent()
        {
            SendMessage("SendEvent", "Hurt");
        }

        public void SendDieEvent()
        {
            // Throttled to once per 0.2 s of level time. The negative-infinity start lets the
            // first call through.
            if (Time.timeSinceLevelLoad - lastTimeSendDieEvent > 0.2f)
            {
                SendMessage("SendEvent", "Die");
                lastTimeSendDieEvent = Time.timeSinceLevelLoad;
            }

            if (!this.TryGetComponentInChildren(out Animator a))
            {
                return;
            }

            // With the child Animator disabled, the object is removed by ForceDestroy after 0.1 s.
            // With no child Animator the method returns without scheduling it.
            if (a.enabled == false)
            {
                Invoke("ForceDestroy", 0.1f);
            }
        }

        private void ForceDestroy()
        {
            // Spawns pool id ExplodePrefabId when EnableChangeId is set, otherwise id 21.
            Global.GetService<PoolsManager>()
                .Spawn(EnableChangeId ? ExplodePrefabId : 21, transform.position);
            RuntimeManager.PlayOneShot("event:/SFX/Object/Sfx_object_impact_flesh_small_explosion", transform.position);
            Destroy(gameObject);
        }
    }
}
