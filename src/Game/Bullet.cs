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
    public class Bullet : Poolable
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
        public bool despawnOnHit;
        public Vector2 LastVelocity;
        public BulletPowerUp DespawnPowerUp;

        public Vector2 direction
        {
            get => throw new System.NotImplementedException("area F");
            set => throw new System.NotImplementedException("area F");
        }

        public Vector2 Right => throw new System.NotImplementedException("area F");

        public Vector2 Velocity
        {
            get => throw new System.NotImplementedException("area F");
            set => throw new System.NotImplementedException("area F");
        }

        public float HitSize => throw new System.NotImplementedException("area F");

        public int BulletSizeIndex => throw new System.NotImplementedException("area F");

        public void ActivateBullet()
        {
            throw new System.NotImplementedException("area F");
        }

        public void SetTag(Tag tag)
        {
            throw new System.NotImplementedException("area F");
        }

        public void Flip()
        {
            throw new System.NotImplementedException("area F");
        }

        public void RegisterWithUpdater(BulletUpdater updater)
        {
            throw new System.NotImplementedException("area F");
        }

        public void AddCurContinueShootCount()
        {
            throw new System.NotImplementedException("area F");
        }

        public void Despawn(bool flag)
        {
            throw new System.NotImplementedException("area F");
        }
    }
}
