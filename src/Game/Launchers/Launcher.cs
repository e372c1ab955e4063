/*
 * Base for all launchers. Awake finds the owning Actor and the Gun under it. The Start coroutine
 * waits until Global and its game mode exist, then loads the particle pool, element table and
 * material effects that subclasses pass to bullets and beams. Subclasses fire through _Attack and
 * read the player's final stats in UpdateAttr through the keys below.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NEON.Framework;
using NEON.Framework.GamePlay;
using NEON.Game.Managers;
using NEON.Game.ScriptableAssets;
using NEON.UnityExtensions;
using Sirenix.OdinInspector;
using UnityEngine;

namespace NEON.Game.Launchers
{

    public abstract class Launcher : MonoBehaviour
    {
        /// <summary>
        /// Each key names a final player stat, and UpdateAttr overrides cast them to read the
        /// current value.
        /// </summary>
        protected readonly PlayerStateFloat kBulletLifeSpanMult = "FinalBulletLifeSpanMult";
        protected readonly PlayerStateInt kBulletCount = "FinalBulletCount";
        protected readonly PlayerStateFloat kBulletDamageMult = "FinalBulletDamageMult";
        protected readonly PlayerStateFloat kBulletSize = "FinalBulletSizeMult";
        protected readonly PlayerStateFloat kBulletSpeedMult = "FinalBulletSpeedMult";
        protected Actor ownerActor;

        [FMODUnity.EventRef]
        [TabGroup("Launcher")] public string ShootingSound;

        [TabGroup("Launcher")] public float DamageMult = 1f;
        [TabGroup("Launcher")] public float Damage = 1f;
        [TabGroup("Launcher")] public int NumberOfShots = 1;
        [TabGroup("Launcher")] public float BulletSize = 1f;
        

        protected PoolsManager _pool;

        protected ParticlePool pp;
        protected ElementTable el;
        protected Gun OwnerGun;
        [NonSerialized] public bool UseMuzzleFlash = true;

        [HideInInspector]
        public bool IsCoreGun;
        
        public bool InstigatorIsPlayer;
        
        /// <summary>
        /// A one-shot bullet source that charge wrappers set before an attack; BulletLauncher
        /// clears it after one attack.
        /// </summary>
        [HideInInspector]
        public IBulletFactory TemporalFactory;
        
        public abstract void UpdateAttr();

        [Obsolete("should use ienumerator _attack directly")]
        public abstract void Attack(Vector2 dir, float offset = 0f);

        [TabGroup("Launcher")] public Tag BulletTag;

        [TabGroup("Launcher")] public bool PlayerBullet;
        /// <summary>
        /// chargePercent is a fraction where 1 means full; BulletLauncher uses offset to move the
        /// spawn point along the launcher's facing.
        /// </summary>
        public abstract IEnumerator _Attack(Vector2 dir, float chargePercent = 1f, float offset = 0f);

        public virtual void EndAttack()
        {
            
        }

        protected internal MaterialEffectsManager mem;

        public virtual void DestroyLauncher()
        {

        }

        protected virtual void Awake()
        {
            ownerActor = GetComponentInParent<Actor>();
            if (ownerActor)
            {
                OwnerGun = ownerActor.GetComponentInChildren<Gun>();
            }
        }
        protected virtual IEnumerator Start()
        {
            while(Global.Instance == null || Global.GameMode == null)
            {
                yield return null;
            }
            pp = Global.GetService<ParticlePool>();
            el = Global.GetDataAsset<ElementTable>("ElementEffects");
            mem = Global.GetService<MaterialEffectsManager>();
        }

        /// <summary>
        /// The default lets any charge fire; ChargeBulletLauncher requires full charge.
        /// </summary>
        public virtual bool CanFireWithPercentage(float percent)
        {
            return true;
        }
    }
}
