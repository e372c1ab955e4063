using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FMODUnity;
using NEON.Framework;
using NEON.Framework.GamePlay;
using NEON.Game.Launchers;
using NEON.Game.PowerUps;
using UnityEngine;

namespace NEON.Game
{
    /// <summary>
    /// The owner's weapon. While the trigger is held it fires its launchers, each time after
    /// pulling the player's stats into them, and waits the fire interval between volleys. The
    /// charge grows from 0 to 1 over ChargeTime seconds of holding. A special clip loaded in it
    /// fires instead, a round a volley. It also keeps the bombs the owner can throw.
    /// </summary>
    public class Gun : MonoBehaviour
    {
        public Transform FirepointBone;
        public Vector2 Direction;
        public Dict<SkinParts, SpriteRenderer> WeaponSprites = new Dict<SkinParts, SpriteRenderer>();

        /// <summary>
        /// Flashed at the firepoint for each bullet of a launcher that uses it.
        /// </summary>
        public MuzzleFlash MuzzleFlash;

        /// <summary>
        /// Shows the charge while the trigger is held.
        /// </summary>
        public GunChargingFx ChargingFx;

        public float ChargeTime;

        /// <summary>
        /// The bomb kinds the owner has; one of them is selected.
        /// </summary>
        public List<Tag> BombTags = new List<Tag>();

        private readonly PlayerStateFloat kFireRate = "FinalFireRate";
        private Launcher[] launchers = new Launcher[0];
        private Coroutine firing;
        private readonly HashSet<Launcher> busy = new HashSet<Launcher>();
        private float chargeStart;
        private int selectedBomb;

        public Tag CurrentBomb => BombTags.Count == 0 ? null : BombTags[selectedBomb % BombTags.Count];

        /// <summary>
        /// Collects the launchers that are not held by another launcher and gives them the
        /// player's stats.
        /// </summary>
        protected virtual IEnumerator Start()
        {
            while (Global.Instance == null)
                yield return null;
            launchers = GetComponentsInChildren<Launcher>()
                .Where(l => !l.transform.parent || !l.transform.parent.GetComponentInParent<Launcher>()).ToArray();
            foreach (var launcher in launchers)
                launcher.UpdateAttr();
        }

        /// <summary>
        /// The player's fire rate, in shots a minute.
        /// </summary>
        protected virtual IEnumerator shootingInterval()
        {
            yield return new WaitForSeconds(60 / (float)kFireRate);
        }

        public void Fire()
        {
            if (firing != null)
                return;
            chargeStart = Time.time;
            firing = StartCoroutine(Firing());
        }

        private IEnumerator Firing()
        {
            while (true)
            {
                var charge = ChargeTime > 0 ? Mathf.Clamp01((Time.time - chargeStart) / ChargeTime) : 1f;
                if (ChargingFx)
                    ChargingFx.progress = charge;
                var clip = GetComponentInChildren<SpecialClip>();
                foreach (var launcher in clip ? clip.GetComponentsInChildren<Launcher>() : launchers)
                {
                    if (!launcher || busy.Contains(launcher) || !launcher.CanFireWithPercentage(charge))
                        continue;
                    launcher.UpdateAttr();
                    launcher.StartCoroutine(Attack(launcher, charge));
                }

                if (clip && --clip.ClipSize <= 0)
                    SpendClip(clip);

                yield return shootingInterval();
            }
        }

        /// <summary>
        /// A launcher still on its last attack (a held beam, a volley with gaps) is not fired again.
        /// </summary>
        private IEnumerator Attack(Launcher launcher, float charge)
        {
            busy.Add(launcher);
            yield return launcher._Attack(Direction, charge);
            busy.Remove(launcher);
        }

        /// <summary>
        /// An empty clip is thrown away, and the gun fires its own launchers again.
        /// </summary>
        private static void SpendClip(SpecialClip clip)
        {
            var state = (NEONPlayerState)Global.PlayerState;
            if (state.SpecialClip == clip)
                state.SpecialClip = null;
            clip.DestroyClip();
        }

        public void StopFire()
        {
            if (firing == null)
                return;
            StopCoroutine(firing);
            firing = null;
            if (ChargingFx)
                ChargingFx.progress = 0;
            foreach (var launcher in launchers)
                if (launcher)
                    launcher.EndAttack();
        }

        /// <summary>
        /// A launcher fires a bullet: its sound plays and the muzzle flashes to the gun's facing.
        /// </summary>
        public void OnLauncherBeginFire(Launcher launcher)
        {
            var at = FirepointBone ? FirepointBone.position : transform.position;
            if (!string.IsNullOrEmpty(launcher.ShootingSound))
                RuntimeManager.PlayOneShot(launcher.ShootingSound, at);
            if (launcher.UseMuzzleFlash && MuzzleFlash)
            {
                MuzzleFlash.transform.position = at;
                MuzzleFlash.Fire();
                MuzzleFlash.SetFacing(transform.lossyScale.x > 0);
            }
        }

        /// <summary>
        /// The selected bomb, kept within the bombs the owner has.
        /// </summary>
        public Tag GetSelectedBombTag()
        {
            if (selectedBomb >= BombTags.Count)
                selectedBomb = 0;
            return CurrentBomb;
        }

        public void SelectNextBombTag()
        {
            if (BombTags.Count > 0)
                selectedBomb = (selectedBomb + 1) % BombTags.Count;
        }
    }
}
