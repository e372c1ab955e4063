using System.Collections.Generic;
using System.Linq;
using NEON.Game;
using NEON.Game.Beams;
using NEON.Game.GameModes;
using NEON.Game.Launchers;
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

        /// <summary>
        /// The power-ups the player holds.
        /// </summary>
        public List<PowerUp> PowerUps = new List<PowerUp>();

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

        /// <summary>
        /// Drops a held power-up where the player stands: it leaves the held ones and lies in the
        /// player's room again. Null does nothing.
        /// </summary>
        public void RevokePowerUp(PowerUp p)
        {
            if (!p)
                return;
            RemovePowerUp(p);
            var player = ((BattleMode)Global.GameMode).Player;
            p.RevokePickup(player.transform.position, player.CurrentRoom.transform);
        }

        /// <summary>
        /// A gun core or a secondary skill also takes its single slot.
        /// </summary>
        public void AddPowerUp(PowerUp p)
        {
            PowerUps.Add(p);
            if (p is GunCorePowerUp)
                GunCore = p;
            else if (p is SecSkillPowerUp)
                SecSkillPU = p;
        }

        public void RemovePowerUp(PowerUp p)
        {
            PowerUps.Remove(p);
            if (GunCore == p)
                GunCore = null;
            if (SecSkillPU == p)
                SecSkillPU = null;
        }

        /// <summary>
        /// Adds each value to its attribute; a key the player does not have yet starts at 0.
        /// </summary>
        public void ApplyAttrs(PlayerStateStringFloat values)
        {
            foreach (var value in values)
                attrs.Set(value.Key, attrs.Get(value.Key, 0) + value.Value);
        }

        public void RevokeAttrs(PlayerStateStringFloat values)
        {
            foreach (var value in values)
                attrs.Set(value.Key, attrs.Get(value.Key, 0) - value.Value);
        }

        /// <summary>
        /// The launchers of the player's gun, and of a clip loaded in it, take the current stats.
        /// </summary>
        public void UpdateLauncher()
        {
            foreach (var launcher in ((BattleMode)Global.GameMode).Player.Gun.GetComponentsInChildren<Launcher>())
                launcher.UpdateAttr();
        }

        public void OnBulletLaunch(Bullet bullet)
        {
            foreach (var p in PowerUps.OfType<IBulletLaunchPowerUp>())
                p.OnBulletLaunch(bullet);
        }

        public void OnBeamLaunch(Beam beam)
        {
            foreach (var p in PowerUps.OfType<IBulletLaunchPowerUp>())
                p.OnBulletLaunch(beam);
        }

        /// <summary>
        /// A bullet of the gun core is gone: each held power-up with a despawn effect plays it.
        /// </summary>
        public void BulletDespawn(Component src, Vector2 pos, Vector2 vel)
        {
            foreach (var p in PowerUps.OfType<IDespawnPowerUp>())
                p.BeforeDespawn(src, pos, vel);
        }
    }
}
