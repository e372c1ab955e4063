using System;
using NEON.Framework.GamePlay;
using UnityEngine;

namespace NEON.Game
{
    [Serializable]
    public class DamageInfo
    {
        public float damage;
        public Vector2 damageOrigin;
        public DamageType damageType;
        public Tag element;
        public float ElementHeat;
        public Component instigator;
        public Factions targetFilter;
        public float AttackLevel;
        public Vector2 forceVector;

        public void SetDamagingInstantValues(Vector2 origin, Vector2 force, float damage, float elementHeat)
        {
            throw new NotImplementedException("area C");
        }

        public bool BlocksBy(Hitbox h)
        {
            throw new NotImplementedException("area C");
        }
    }
}
