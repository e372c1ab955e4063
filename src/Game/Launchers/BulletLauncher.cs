/*
 * Fires pooled bullets one at a time. _Attack loops over NumberOfShots and can wait ShootInterval
 * between shots. Each FireABullet call gets a bullet from CreateBullet, sets its speed, life span,
 * direction and velocity, and hooks it to Updater. Bullets come from the one-shot TemporalFactory
 * when it is set, and otherwise from the pool via GetBullet, which picks the prefab from the
 * BulletConfig by tag or falls back to BulletID. UpdateAttr copies the player's final stats into
 * the damage, size, speed and life-span multipliers and the shot count that these steps read.
 */
using System.Collections;
using NEON.Framework;
using NEON.Framework.GamePlay;
using NEON.Game.Bullets;
using NEON.Game.Managers;
using NEON.UnityExtensions;
using Sirenix.OdinInspector;
using UnityEngine;

namespace NEON.Game.Launchers
{
    /// <summary>
    ///     Launcher Fires with bullets
    /// </summary>
    public class BulletLauncher : Launcher
    {
        /// <summary>
        /// When a config is set, it chooses the prefab by BulletTag and BulletID is ignored, as
        /// GetBulletPrefabId and GetBullet show.
        /// </summary>
        [InfoBox("如果设置了 BulletConfig，那么 BulletID 无效。", InfoMessageType.Info)] [TabGroup("Bullet")]
        public BulletConfig Bullet;

        [TabGroup("Bullet")] [PooledPrefabID] public int BulletID;

        [TabGroup("Bullet")] public float BulletLifeSpan = 1f;
        /// <summary>
        /// Set from the player's life-span stat; it scales each bullet's life span and also the
        /// wait in _Destroy.
        /// </summary>
        protected float BulletLifeSpanMult = 1.0f;

        [TabGroup("Bullet")] public float BulletSpeed = 10f;
        [TabGroup("Bullet")] public float BulletSpeedMult = 1.0f;
        /// <summary>
        /// When set, it takes over the shot count in UpdateAttr instead of NumberOfShots being
        /// written directly.
        /// </summary>
        [TabGroup("Bullet")] public LauncherController Controller;
        /// <summary>
        /// Copied to every bullet's delay and added to the wait before the launcher is destroyed.
        /// </summary>
        [TabGroup("Bullet")] public float DelayUpdater;
        [TabGroup("Bullet")] public float DeviateAngle;
        /// <summary>
        /// Holds the last aim direction: _Attack overwrites it and FireABullet reads it for each
        /// shot.
        /// </summary>
        [TabGroup("Bullet")] public Vector2 Direction = Vector2.right;
        [TabGroup("Bullet")] public bool FlipBullet;
        [TabGroup("Bullet")] public bool ResetIndex = true;

        /// <summary>
        /// The index passed to FireABullet; it carries over between attacks unless ResetIndex is
        /// set.
        /// </summary>
        protected int ShootingIndex;
        [TabGroup("Bullet")] public float ShootInterval;

        [TabGroup("Bullet")] public BulletUpdater Updater;

        /// <summary>
        /// When set, this object's right axis is turned to the attack direction at the start of
        /// each attack.
        /// </summary>
        public GameObject SyncDirection = null;

        /// <summary>
        /// Runs the Start coroutine again by name, which waits for Global and reloads the particle
        /// pool, element table and material effects.
        /// </summary>
        public void Init()
        {
            StartCoroutine("Start");
        }

        /// <summary>
        /// Looks up the PoolsManager the first time it is needed and caches it in _pool.
        /// </summary>
        protected PoolsManager Pool
        {
            get
            {
                if (!_pool)
                {
                    _pool = Global.GetService<PoolsManager>();
                }
                return _pool;
            }
        }

        public override void UpdateAttr()
        {
            DamageMult = (float)kBulletDamageMult;
            // Caps the damage multiplier at 5, so a stat of 7.2 becomes 5 while 3 stays 3.
            DamageMult = DamageMult > 5f ? 5f : DamageMult;
            
            BulletSize = (float)kBulletSize;
            BulletLifeSpanMult = (float)kBulletLifeSpanMult;
            
            BulletSpeedMult = (float)kBulletSpeedMult;
            // The speed multiplier is also pushed to the shared updater.
            if(Updater != null)
                Updater.BulletSpeedMult = BulletSpeedMult;
            if (Controller != null)
                Controller.UpdateBulletNumber(this, (int) kBulletCount);
            else
                NumberOfShots = (int) kBulletCount;
        }
        
        public override void Attack(Vector2 dir, float offset = 0f)
        {
            StartCoroutine(_Attack(dir, 0f, offset));
        }

        public override IEnumerator _Attack(Vector2 dir, float chargePercent = 1f, float offset = 0)
        {
            // A single WaitForSeconds is reused between the shots of this attack.
            var interval = new WaitForSeconds(ShootInterval);
            if (SyncDirection)
            {
                SyncDirection.transform.right = dir;
            }
            Direction = dir;
            if (ResetIndex)
                ShootingIndex = 0;
            

            // Waits only between shots and not after the last, so 3 shots at 0.2 seconds take 0.4
            // seconds. Shots are skipped while the element table from Start has not loaded yet.
            for (int i = 0; i < NumberOfShots; i++)
            {
                if (el == null)
                {
                    continue;
                }

                var bullet = FireABullet(ShootingIndex, offset);
                ShootingIndex++;

                if (ShootInterval > 0 && i < NumberOfShots - 1)
                {
                    yield return interval;
                }
            }

            // The factory override lasts for one attack and is cleared once every shot is out.
            TemporalFactory = null;
        }

        public int GetBulletPrefabId()
        {
            return !Bullet ? BulletID : Bullet.GetPrefabID(BulletTag);
        }

        protected Vector2 GetDeviatedDirection(Vector2 dir)
        {
            if (DeviateAngle == 0)
                return dir;
            var value = Random.Range(-DeviateAngle, DeviateAngle);
            return Quaternion.Euler(0, 0, value) * dir;
        }

        protected Vector2 AdjustedDirection(Vector2 dir, bool flipY = false)
        {
            return
                GetDeviatedDirection((transform.lossyScale.x > 0
                    ? dir
                    : new Vector2(-dir.x, flipY ? -dir.y : dir.y)).normalized);
        }

        /// <summary>
        /// Logs and returns null when no bullet could be obtained, and FireABullet checks for that.
        /// Element data from the table is filled in only when the bullet has none of its own. The
        /// owning gun is told about every bullet, not once per attack.
        /// </summary>
        protected virtual Bullet CreateBullet(Vector2 pos, bool playerBullet)
        {
            Bullet bullet;

            if (TemporalFactory == null)
            {
                bullet = GetBullet();
            }
            else
            {
                bullet = TemporalFactory.GetBullet(this);
            }

            if (!bullet)
            {
                Debug.Log("Failed to create bullet!!!!!!!!!!!!!!");
                return null;
            }

            bullet.transform.position = pos;
            bullet.pp = pp;
            if (bullet.elementData.IsNullOrEmpty())
                bullet.elementData = el.data;
            bullet.damageInfo.instigator = ownerActor;

            bullet.damageInfo.targetFilter = Factions.Environment | (playerBullet? Factions.Monster: Factions.Player);
            bullet.ActivateBullet();

            if (OwnerGun)
            {
                OwnerGun.OnLauncherBeginFire(this);
            }
            
            return bullet;
        }

        public Bullet GetBullet()
        {
            return GetBullet(Bullet, BulletID, BulletTag, Damage * DamageMult, BulletSize);
        }

        /// <summary>
        /// With a config, the prefab is picked by tag; with a bare id, the tag is set on the
        /// spawned bullet instead. Size is capped at 3.8, so 4.5 becomes 3.8.
        /// </summary>
        public Bullet GetBullet(BulletConfig bulletConfig, int bulletId, Tag tag,float damage, float size)
        {
            var bullet = Pool.Spawn<Bullet>(bulletConfig == null ? bulletId : bulletConfig.GetPrefabID(tag),
                Vector2.zero);
            if(!bulletConfig)
                bullet.SetTag(tag);
            bullet.damage = damage;
            bullet.BulletSize = size> 3.8f ? 3.8f: size;
            return bullet;
        }

        /// <summary>
        /// Spawns the bullet offset units ahead along the launcher's facing, then sets speed, life
        /// span and the adjusted Direction. Velocity is taken from bullet.Right only after
        /// direction and flip are set. Subclasses use i to vary each shot.
        /// </summary>
        protected virtual Bullet FireABullet(int i, float offset = 0f)
        {
            var bullet =
                CreateBullet(transform.position + (transform.lossyScale.x > 0 ? transform.right : -transform.right) * offset, PlayerBullet);
            if (!bullet)
                return null;

            // For example, speed 10 with a multiplier of 1.5 gives 15.
            bullet.speed = BulletSpeed * BulletSpeedMult;

            bullet.SetLifeSpan(BulletLifeSpan * BulletLifeSpanMult);

            bullet.direction = AdjustedDirection(Direction, false);
            
            // Flips only when FlipBullet is set and the launcher faces left.
            if (FlipBullet && transform.lossyScale.x < 0)
            {
                bullet.Flip();
            }

            bullet.Velocity = bullet.Right * bullet.speed;
            bullet.delay = DelayUpdater;
            bullet.isGunCoreBullet = IsCoreGun;
            bullet.mem = this.mem;

            if (Updater)
            {
                bullet.RegisterWithUpdater(Updater);
            }


            // Core-gun bullets are reported to the player state, which is assumed to be a
            // NEONPlayerState.
            if (IsCoreGun)
            {
                NEONPlayerState s = Global.PlayerState as NEONPlayerState;
                s.OnBulletLaunch(bullet);
            }

            return bullet;
        }

        /// <summary>
        /// Detaches the launcher and re-enables every BulletUpdater on it so they keep running,
        /// then destroys it after the delay in _Destroy.
        /// </summary>
        public override void DestroyLauncher()
        {
            gameObject.transform.parent = null;

            foreach (var c in gameObject.GetComponents<BulletUpdater>())
            {
                c.enabled = true;
            }

            StartCoroutine(_Destroy());
        }

        IEnumerator _Destroy()
        {
            // Waits one lifespan, with its multiplier, plus the updater delay, so the bullets
            // already fired outlive none of their updaters.
            yield return new WaitForSeconds(BulletLifeSpan * BulletLifeSpanMult + DelayUpdater);
            Destroy(gameObject);
            yield return null;
        }

        /// <summary>
        /// Inspector button that works in play mode only; it refreshes the stats before firing
        /// along Direction.
        /// </summary>
        [Button]
        [DisableInEditorMode]
        protected void TestFire()
        {
            UpdateAttr();
            Attack(Direction);
        }
    }
}
