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
            damageOrigin = origin;
            forceVector = force;
            this.damage = damage;
            ElementHeat = elementHeat;
        }

        /// <summary>
        /// Whether this damage lands on h (null: no). A player's hitbox is hit by damage for the
        /// Player, one with another killable by damage for Monsters, a bare body by damage for the
        /// Environment; the ignore flags let player bullets (Monster set) or monster bullets
        /// (Player set) through.
        /// </summary>
        public bool BlocksBy(Hitbox h)
        {
            if (!h)
                return false;
            if (h.IgnorePlayerBullet && targetFilter.HasFlag(Factions.Monster))
                return false;
            if (h.IgnoreMonsterBullet && targetFilter.HasFlag(Factions.Player))
                return false;
            var side = h.isPlayerHitBox ? Factions.Player : h.killable ? Factions.Monster : Factions.Environment;
            return (targetFilter & side) != 0;
        }
    }
}
