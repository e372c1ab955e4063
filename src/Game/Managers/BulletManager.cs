/*
 * Runs hit detection each physics step for every active bullet in All. Each bullet sweeps a circle
 * along its velocity against the Water layer. The first hit that the bullet's damage info blocks
 * by gets damage, with an optional back-stab multiplier applied first. That hit also triggers the
 * despawn hooks, the bullet's own despawn if configured, and a material hit effect. The effect
 * spawner is resolved in Start once Global.Instance exists.
 */
using System.Collections;
using System.Collections.Generic;
using NEON.Game.PowerUps;
using NEON.Framework;
using UnityEngine;

namespace NEON.Game.Managers
{
    public class BulletManager : Service
    {
        /// <summary>
        /// Public list swept every step; inactive entries stay in it and are skipped.
        /// </summary>
        public List<Bullet> All = new List<Bullet>();
        /// <summary>
        /// Shared result buffer for the non-allocating cast, so at most five hits are reported per
        /// bullet per step.
        /// </summary>
        private readonly RaycastHit2D[] hitRes = new RaycastHit2D[5];

        private LayerMask hitMask;

        private MaterialEffectsManager mem;

        private void Awake()
        {
            // Casts only test colliders on the Water layer.
            hitMask = LayerMask.GetMask("Water");
        }

        private IEnumerator Start()
        {
            while (Global.Instance == null)
                yield return null;
            mem = Global.GetService<MaterialEffectsManager>();
        }
        
        private void FixedUpdate()
        {
            // Iterating from the end keeps the indices of unvisited bullets valid if a bullet
            // leaves All during the pass.
            for (var i = All.Count - 1; i >= 0; i--)
            {
                var b = All[i];
                if (!b.gameObject.activeSelf)
                    continue;
                
                // The sweep covers one physics step of travel: speed 20 with a fixed step of 0.02
                // s casts 0.4 units ahead.
                var count = Physics2D.CircleCastNonAlloc(
                    b.transform.position,
                    b.HitSize,
                    b.rb.velocity.normalized,
                    hitRes,
                    b.rb.velocity.magnitude * Time.fixedDeltaTime, hitMask);

                for (var ii = 0; ii < count; ii++)
                {
                    // A hit whose point equals the bullet's own position is skipped, which drops
                    // contacts reported at the very start of the cast.
                    if ((Vector2)b.transform.position == hitRes[ii].point)
                        continue;
                    
                    var hit = hitRes[ii];
                    // Refreshed per hit candidate: origin, push along the velocity, damage, and
                    // heat as damage times the element heat percent (10 damage at 0.3 gives 3).
                    b.damageInfo.SetDamagingInstantValues(b.transform.position, b.Velocity.normalized * b.push, b.damage, b.damage * b.ElementHeatPercent);

                    var hb = hit.collider.GetComponent<Hitbox>();
                    // Only a hitbox that the damage info blocks by ends this bullet's sweep; any
                    // other hit is passed over.
                    if (b.damageInfo.BlocksBy(hb))
                    {
                        if (b.damage > 0)
                        {
                            // Runs before TakeDamage, so a boosted damage value is what the hitbox
                            // receives.
                            BulletBackAttact(b,hb);
                            if (hb.isPlayerHitBox)
                            {
                                // A player hitbox takes no damage when the player blocks this
                                // bullet.
                                if (PlayerActor.isPlayerBlockBullet(b))
                                {
                                    Debug.Log("PlayerBlock!!!");
                                }
                                else
                                {
                                    hb.TakeDamage(b.damageInfo);
                                }
                            }
                            else
                            {
                                hb.TakeDamage(b.damageInfo);
                                // Only hits on non-player hitboxes advance the continued-shoot
                                // counter.
                                b.AddCurContinueShootCount();
                            }
                            
                            // TakeDamage may have deactivated the bullet; the despawn hooks fire
                            // only while it is still active.
                            if (b.gameObject.activeSelf)
                            {
                                if (b.isGunCoreBullet)
                                {
                                    ((NEONPlayerState)Global.PlayerState).BulletDespawn(b,
                                        b.transform.position,b.LastVelocity);
                                }

                                //击中后释放powerUp
                                if (b.DespawnPowerUp != null)
                                {
                                    (b.DespawnPowerUp as IDespawnPowerUp)?.BeforeDespawn(b, b.transform.position,b.LastVelocity);
                                }
                            }
                            
                        }


                        // Despawn and hit effect also run when damage is zero or less.
                        if (b.despawnOnHit)
                            b.Despawn(false);

                        mem.SpawnEffect(hit.collider.attachedRigidbody.sharedMaterial, hit.point, hit.normal,
                            b.BulletSizeIndex);
                        // One blocking hit per bullet per step; the remaining buffered hits are
                        // ignored.
                        break;
                    }
                }
            }
        }

        /*背刺伤害*/
        private void BulletBackAttact(Bullet b,Hitbox _hitbox)
        {
            // The multiplier is read from player state by name; a value of 1 or less gives no
            // back-stab bonus.
            PlayerStateFloat backAttackDmgMult = "BackAttackDamageMult";
            if (backAttackDmgMult.Value <= 1f)
            {
                return;
            }

            var monster = _hitbox.GetComponentInParent<MonsterActor>();
            // Hitboxes with no MonsterActor among their parents get no bonus.
            if (monster == null)
            {
                return;
            }
            
            Vector2 cmp = b.transform.position - monster.transform.position;

            // Behind means the side opposite the monster's facing, for example facing right with
            // the bullet at a smaller x. With multiplier 1.5 and damage 10 the stored damage
            // becomes 15, while the heat set earlier stays unchanged.
            if (( monster.isFacingRight && cmp.x < 0 ) || ( !monster.isFacingRight && cmp.x > 0 ))
            {
                b.damageInfo.damage = b.damage * backAttackDmgMult.Value;
            }
        }
        
    }
}
