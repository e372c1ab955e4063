using System;
using NEON.Game;
using NEON.Game.Beams;
using NEON.Game.PowerUps;
using UnityEngine;
using UnityEngine.Events;

namespace NEON.Framework
{
    /// <summary>
    /// The player's run state: held power-ups and their slots, damage modifiers and the events
    /// the HUD listens to.
    /// </summary>
    public class NEONPlayerState : PlayerState
    {
        public bool Constant1Damage;
        public bool RandomDamageLevel;
        public bool DoubleDamage;
        public bool DoubleHeartRecover;
        public bool StatBoostIsBomb;
        public bool ShowSecretRoomIcon;

        public PowerUp GunCore;
        public PowerUp SecSkillPU;

        public UnityAction<PowerUp> OnAddPowerup;
        public UnityAction<PowerUp> OnDropsPickedUp;
        public UnityAction<IInteractable> OnInteractable;
        public UnityAction<IInteractable> OnGodSeesPlayer;

        public SpecialClip SpecialClip { get; set; }

        /// <summary>
        /// Null when the player overlaps nothing.
        /// </summary>
        public IInteractable CurrentOverlappingInteractable { get; set; }

        /// <summary>
        /// A seeded roll that passes with the given chance (0..1).
        /// </summary>
        public bool TryLuck(float chance)
        {
            return UnityEngine.Random.value < chance;
        }

        /// <summary>
        /// A roll for something good: the chance grows by luckWeight for each point of the
        /// player's "Luck" attribute (0 unless set).
        /// </summary>
        public bool TryGoodLuck(float chance, float luckWeight)
        {
            return TryLuck(chance + Luck * luckWeight);
        }

        /// <summary>
        /// A roll for something bad: the chance shrinks by luckWeight for each point of Luck.
        /// </summary>
        public bool TryBadLuck(float chance, float luckWeight)
        {
            return TryLuck(chance - Luck * luckWeight);
        }

        private float Luck => (float) attrs.Get("Luck", 0);

        /// <summary>
        /// Kills in this run, counted as each monster's death sequence starts.
        /// </summary>
        public int MonstersKilled { get; private set; }

        public void MonsterKilled(MonsterActor monster, HitPoints hp)
        {
            MonstersKilled++;
        }

        public void RevokePowerUp(PowerUp p)
        {
            throw new NotImplementedException("area H");
        }

        public void AddPowerUp(PowerUp p)
        {
            throw new NotImplementedException("area H");
        }

        public void RemovePowerUp(PowerUp p)
        {
            throw new NotImplementedException("area H");
        }

        public void ApplyAttrs(PlayerStateStringFloat values)
        {
            throw new NotImplementedException("area H");
        }

        public void RevokeAttrs(PlayerStateStringFloat values)
        {
            throw new NotImplementedException("area H");
        }

        public void UpdateLauncher()
        {
            throw new NotImplementedException("area H");
        }

        public void OnBulletLaunch(Bullet bullet)
        {
            throw new NotImplementedException("area H");
        }

        public void OnBeamLaunch(Beam beam)
        {
            throw new NotImplementedException("area H");
        }

        public void BulletDespawn(Component src, Vector2 pos, Vector2 vel)
        {
            throw new NotImplementedException("area H");
        }
    }
}
