/*
 * Applies area explosions. Each one plays an FMOD one-shot and collects every collider on
 * DefaultLayers within the radius. Each distinct transform then goes to the first response that
 * fits: an IBombResponse, a Hitbox, a dynamic Rigidbody2D, or a DoorObj. AddExplosionWithShake
 * shakes the main camera before making the same call. All state is static: a cached CameraShake,
 * an FMOD parameter array and a reused transform set, each overwritten per call.
 */
using System.Collections.Generic;
using NEON.Framework;
using NEON.Game.Bullets;
using UnityEngine;

namespace NEON.Game.Managers
{
    public static class ExplosionHelper
    {
        /// <summary>
        /// Layers searched by the overlap; colliders on any other layer are never affected.
        /// </summary>
        public static LayerMask DefaultLayers = LayerMask.GetMask(
            "Player",
            "PlayerGhost",
            "PhysicsProps",
            "Enemy",
            "FlyingEnemy",
            "EnemyGhost",
            "SmallFragments",
            "Destructable",
            "Interactable",
            "Water",
            "Ground"
        );

        public static void AddExplosionWithShake(DamageInfo damage, float explosionRadius = 3, float explosionPush = 10,
            Collider2D IgnoreSelf = null)
        {
            // The main camera's shake component is cached. A destroyed one tests false, so it is
            // fetched again.
            if (!mainCamShake)
            {
                mainCamShake = Camera.main.GetOrAddComponent<CameraShake>();
            }

            // The shake strength is fixed and does not depend on radius or damage.
            mainCamShake.GetComponent<CameraShake>()?.Shake(.35f, 30f, .5f);
            AddExplosion(damage, explosionRadius, explosionPush, IgnoreSelf);
        }

        private static CameraShake mainCamShake;
        
        /// <summary>
        /// Single shared FMOD parameter whose value is overwritten on every explosion before
        /// playback.
        /// </summary>
        private static FMODUnity.ParamRef[] Params = new FMODUnity.ParamRef[]
        {
            new FMODUnity.ParamRef()
            {
                Name = "attack_bomb_explosion",
                Value = 0f,
            },
        };
        
        public static void AddExplosion(DamageInfo damage, float explosionRadius = 3, float explosionPush = 10,
            Collider2D IgnoreSelf = null)
        {
            //fmod
            Params[0].Value = (damage.element) ? damage.element.AttackShootElement : 0;
            FMODUnity.RuntimeManager.PlayOneShot("event:/SFX/Attack/Sfx_attack_bomb_explosion", Params, damage.damageOrigin);

            // The caller's DamageInfo is changed in place: its type here, and its force vector for
            // each hitbox below.
            damage.damageType = DamageType.Explosion;
            var targets = Physics2D.OverlapCircleAll(damage.damageOrigin, explosionRadius, DefaultLayers);
            if (targets.Length == 0)
                return;
            
            if (TempGOlist == null)
                TempGOlist = new HashSet<Transform>();
            // The shared scratch set is cleared on each call. Being a set, it handles a transform
            // with several colliders in range only once.
            TempGOlist.Clear();
            
            foreach (var target in targets)
            {
                // IgnoreSelf is matched per collider, so only that one collider is skipped.
                if (target == IgnoreSelf)
                    continue;
                TempGOlist.Add(target.transform);
            }
            foreach (var target in TempGOlist)
            {
                // A bomb responder receives only the origin and damage, and the later checks are
                // skipped for it.
                var bomb = target.GetComponent<IBombResponse>();
                if (bomb != null)
                {
                    bomb.Bombed(damage.damageOrigin, damage.damage);
                    continue;
                }

                if (target.TryGetComponent<Hitbox>(out var hitbox))
                {
                    // Points from the origin to the target with magnitude explosionPush. A target
                    // exactly at the origin gets a zero vector, because a zero vector normalizes
                    // to zero.
                    damage.forceVector = ((Vector2)target.position - damage.damageOrigin).normalized * explosionPush;
                    hitbox.TakeDamage(damage);
                }
                else if (target.TryGetComponent<Rigidbody2D>(out var rb) && rb.bodyType == RigidbodyType2D.Dynamic)
                {
                    // Only dynamic bodies are pushed, using the same direction and magnitude as
                    // hitboxes.
                    rb.AddForce(((Vector2) target.position - damage.damageOrigin).normalized * explosionPush);
                }
                else if (target.TryGetComponent<DoorObj>(out var wall))
                {
                    // Reached only by transforms that have none of the three earlier components.
                    wall.DestroyIfSecretPassage();
                }
            }
        }

        public static Vector2 CalcExplosionForce(Vector2 TargetPos, Vector2 explosionPosition, float explosionForce,
            float explosionRadius)
        {
            var toTarget = TargetPos - explosionPosition;
            // Linear falloff: with radius 4, a target 1 unit away gets wearoff 0.75, so force 10
            // becomes 7.5. At or beyond the radius the result is zero.
            var wearoff = 1 - toTarget.magnitude / explosionRadius;
            return toTarget.normalized * (wearoff <= 0f ? 0f : explosionForce) * wearoff;
        }
        
        private static HashSet<Transform> TempGOlist = new HashSet<Transform>();
    }
}
