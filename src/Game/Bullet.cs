using System.Collections.Generic;
using NEON.Framework;
using NEON.Framework.GamePlay;
using NEON.Game.Bullets;
using NEON.Game.Managers;
using NEON.Game.PowerUps;
using NEON.Game.ScriptableAssets;
using UnityEngine;

namespace NEON.Game
{
    /// <summary>
    /// A pooled projectile moved by its Rigidbody2D. While active it is in BulletManager.All,
    /// which tests it against hitboxes each physics step.
    /// </summary>
    public class Bullet : Projectile
    {
        public ParticlePool pp;
        public MaterialEffectsManager mem;
        public List<ElementTableEntry> elementData;
        public DamageInfo damageInfo = new DamageInfo();
        public Rigidbody2D rb;
        public float damage;
        public float BulletSize;
        public float speed;
        public float delay;
        public float push;
        public float ElementHeatPercent;
        public bool isGunCoreBullet;
        public bool despawnOnHit = true;
        public Vector2 LastVelocity;
        public BulletPowerUp DespawnPowerUp;

        /// <summary>
        /// Radius of the hit test at size 1.
        /// </summary>
        public float BaseHitSize = 0.1f;

        /// <summary>
        /// Hits that landed on something other than the player since the bullet was fired.
        /// </summary>
        public int CurContinueShootCount;

        private BulletManager manager;

        /// <summary>
        /// The way the bullet points; setting it turns the bullet.
        /// </summary>
        public Vector2 direction
        {
            get => transform.right;
            set => transform.SetDirection2D(value);
        }

        /// <summary>
        /// Forward along its direction; a flip mirrors the picture, not the way it flies.
        /// </summary>
        public Vector2 Right => transform.right;

        public Vector2 Velocity
        {
            get => rb.velocity;
            set => rb.velocity = value;
        }

        public float HitSize => BaseHitSize * BulletSize;

        /// <summary>
        /// Picks the impact effect's size: 0 up to size 1.5, 1 up to 2.5, and so on.
        /// </summary>
        public int BulletSizeIndex => Mathf.Max(0, Mathf.RoundToInt(BulletSize) - 1);

        private void Awake()
        {
            if (!rb)
                rb = GetComponent<Rigidbody2D>();
        }

        /// <summary>
        /// Kept each step, so a hit still knows the velocity the bullet came with.
        /// </summary>
        private void FixedUpdate()
        {
            LastVelocity = Velocity;
        }

        /// <summary>
        /// Joins the bullet manager and takes its size and element colour; the launcher sets the
        /// way it flies afterwards.
        /// </summary>
        public void ActivateBullet()
        {
            CurContinueShootCount = 0;
            transform.localScale = Vector3.one * BulletSize;
            var entry = elementData.Find(e => e.element == damageInfo.element);
            if (entry.element && this.TryGetComponentInChildren(out SpriteRenderer sprite))
                sprite.color = entry.color;
            manager = Global.GetService<BulletManager>();
            if (!manager.All.Contains(this))
                manager.All.Add(this);
        }

        public void SetTag(Tag tag)
        {
            damageInfo.element = tag;
        }

        /// <summary>
        /// Mirrors the bullet across the way it flies, so a shot to the left is not upside down.
        /// </summary>
        public void Flip()
        {
            var scale = transform.localScale;
            scale.y = -scale.y;
            transform.localScale = scale;
        }

        /// <summary>
        /// The updater moves the bullet after its delay.
        /// </summary>
        public void RegisterWithUpdater(BulletUpdater updater)
        {
            updater.Register(this);
        }

        public void AddCurContinueShootCount()
        {
            CurContinueShootCount++;
        }

        /// <summary>
        /// Leaves the bullet manager and goes back to the pool at the next physics step; the flag is
        /// passed by a hit, which spawns its own effect.
        /// </summary>
        public void Despawn(bool flag)
        {
            Despawn();
        }

        public override void Despawn()
        {
            if (manager)
                manager.All.Remove(this);
            Velocity = Vector2.zero;
            base.Despawn();
        }
    }
}
