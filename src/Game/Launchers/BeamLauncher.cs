/*
 * Fires one or more beams in a fan: _Attack builds a Beam per shot through CreateBeam, gives each
 * an angle from GetAngleOffset, then drives them according to BeamModes. In instant mode the beams
 * flash for a tenth of a second and are switched off. In the node modes they are re-aimed and
 * re-anchored to this launcher every frame until the duration runs out or EndAttack clears beamOn,
 * and then they shrink. UpdateAttr copies the player's final bullet stats into the multipliers,
 * shot count and path count that CreateBeam and the fan read, so it has to run before an attack
 * for those stats to apply.
 */
using System.Collections;
using System.Collections.Generic;
using NEON.Framework;
using NEON.Game.Beams;
using NEON.Game.Managers;
using NEON.UnityExtensions;
using Sirenix.OdinInspector;
using UnityEngine;

namespace NEON.Game.Launchers
{
    public class BeamLauncher : Launcher
    {
        /// <summary>
        /// Set when an attack starts and cleared by EndAttack or when _Attack finishes; the
        /// node-mode loop keeps the beams alive only while it is true.
        /// </summary>
        private bool beamOn;
        /// <summary>
        /// Picks which _Attack branch runs and is copied onto each beam; the InstantMode and
        /// BezierMode properties below use it to drive the inspector's HideIf and ShowIf.
        /// </summary>
        [TabGroup("Beam")] public BeamModes BeamModes;
        [TabGroup("Beam")] public float BeamRange;

        [TabGroup("Beam"), HideIf("InstantMode")]
        public float BeamSpeed;

        /// <summary>
        /// Set from the player's speed stat in UpdateAttr and multiplied into BeamSpeed for every
        /// beam.
        /// </summary>
        private float SpeedMult = 1f;

        [TabGroup("Beam"), HideIf("InstantMode")]
        public float MaxDuration = 2f;
        /// <summary>
        /// Set from the player's life-span stat in UpdateAttr; node-mode beams last MaxDuration
        /// times this, e.g. 2 × 1.5 = 3 seconds.
        /// </summary>
        private float MaxDurationMult = 1f;

        [TabGroup("Beam"), ShowIf("BezierMode"), Range(3, 8)]
        public int BezierNodes = 4;

        [TabGroup("Beam")] public int Segments = 10;
        [TabGroup("Beam")] public GameObject prefab;

        [TabGroup("Spread")] public bool AutoRevert;
        [TabGroup("Spread")] public float SeperateDegree = 15f;
        /// <summary>
        /// Number of angle slots in the fan. UpdateAttr overwrites it with NumberOfShots, and it
        /// must stay positive because GetAngleOffset takes the index modulo it.
        /// </summary>
        [TabGroup("Spread")] public int SpreadPathCount = 3;
        /// <summary>
        /// When true, each attack restarts ShootingIndex at 0, so AutoRevert counts shots per
        /// attack rather than across attacks.
        /// </summary>
        [TabGroup("Spread")] public bool ResetIndex = true;
        [TabGroup("Spread")] public bool RandomIndex;
        [TabGroup("Spread")] public bool Revert;
        [TabGroup("Spread")] public float DeviateAngle;

        /// <summary>
        /// Counts shots fired; AutoRevert flips Revert each time this reaches a multiple of
        /// SpreadPathCount.
        /// </summary>
        protected int ShootingIndex;

        /// <summary>
        /// Spawns the beam prefab at the launcher and copies the launcher's current stats onto it,
        /// then returns it for _Attack to steer and switch on.
        /// </summary>
        private Beam CreateBeam(Vector2 direction, float angleOffset)
        {
            //Set Beam Direction
            var beamGO = Instantiate(prefab, transform.position, Quaternion.identity);
            // This is only an initial heading; both branches of _Attack re-aim every beam from the
            // launcher's facing before showing it.
            beamGO.transform.SetDirection2D(direction);

            //Set Beam Values
            var beam = beamGO.GetComponent<Beam>();
            beam.range = BeamRange;
            beam.Width = BulletSize;
            beam.Speed = BeamSpeed * SpeedMult;
            beam.Segments = Segments;
            beam.BezierNodes = BezierNodes;
            beam.BeamModes = BeamModes;
            // Damage is base Damage times DamageMult, e.g. 2 × 1.5 = 3.
            beam.Damage = Damage * DamageMult;

            if (TemporalFactory != null)
            {
                bool special;
                var tag = TemporalFactory.GetBulletTag(out special);

                // A special tag from the factory replaces BulletTag on the launcher itself, so it
                // stays for later beams as well as this one.
                if (special)
                {
                    BulletTag = tag;
                }
            }

            beam.element = BulletTag;
            beam.dinfo.instigator = ownerActor;
            beam.dinfo.damageType = DamageType.Bullet;
            beam.dinfo.element = BulletTag;
            // Player beams hit the environment and monsters; all other beams hit the environment
            // and players.
            beam.dinfo.targetFilter = Factions.Environment | (PlayerBullet? Factions.Monster: Factions.Player);
            

            beam.angleOffset = angleOffset;

            // When a tag is set, the beam's colour comes from the matching entry of the element
            // table that Launcher.Start loads.
            if (BulletTag)
            {
                var entry = el.data.Find(x => x.element == BulletTag);
                beam.ElementColor = entry.color;
            }

            // Core-gun beams are reported to the player state, which is assumed to be a
            // NEONPlayerState.
            if (IsCoreGun)
            {
                NEONPlayerState s = Global.PlayerState as NEONPlayerState;
                s.OnBeamLaunch(beam);
            }

            return beam;
        }

        public bool InstantMode => BeamModes == BeamModes.InstantMode;
        public bool BezierMode => BeamModes == BeamModes.BezierNodesMode;
        public bool SpeedMode => BeamModes == BeamModes.SpeedNodesMode;

        protected override void Awake()
        {
            base.Awake();
            // Beams skip the base muzzle flash.
            UseMuzzleFlash = false;
        }

        public override void Attack(Vector2 dir, float offset)
        {

        }

        protected override IEnumerator Start()
        {
            return base.Start();
        }

        protected Vector2 GetDirection(Vector2 dir, int i)
        {
            return Quaternion.Euler(0, 0, GetAngleOffset(i)) * dir;
        }

        /// <summary>
        /// Gives the angle in degrees for fan slot i, centred on zero. With SpreadPathCount 3 and
        /// SeperateDegree 15, slots 0, 1 and 2 give 15, 0 and -15, and index 4 wraps to slot 1 and
        /// gives 0. Revert negates every angle.
        /// </summary>
        protected float GetAngleOffset(int i)
        {
            i = i % SpreadPathCount;
            int sign = Revert ? -1 : 1;
            return sign * ((SpreadPathCount - 1) * 0.5f - i) * SeperateDegree;
        }

        /// <summary>
        /// Adds a random rotation in [-DeviateAngle, DeviateAngle] degrees; a zero angle returns
        /// the direction unchanged without drawing a random number.
        /// </summary>
        protected Vector2 GetDeviatedDirection(Vector2 dir)
        {
            if(DeviateAngle == 0)
                return dir;
            var value = Random.Range(-DeviateAngle, DeviateAngle);
            return Quaternion.Euler(0, 0, value) *dir;
        }

        /// <summary>
        /// Mirrors x when the launcher faces left (lossyScale.x not positive), and also y when
        /// flipY is set, then normalizes and applies the random deviation. For (1, 1) facing left
        /// without flipY, the result before deviation is about (-0.707, 0.707).
        /// </summary>
        protected Vector2 AdjustedDirection(Vector2 dir, bool flipY = false)
        {
            return
                GetDeviatedDirection((transform.lossyScale.x > 0
            ? dir
            : new Vector2(-dir.x, flipY ? -dir.y : dir.y)).normalized);
        }

        /// <summary>
        /// The point half a beam size index ahead of the launcher along its facing.
        /// </summary>
        protected Vector3 BeamStartPosition => transform.position +
                                               (transform.lossyScale.x > 0 ? transform.right : -transform.right) *
                                               (Beam.GetSizeIndexByBulletSize(BulletSize) * 0.5f);
        
        /// <summary>
        /// The dir argument only reaches CreateBeam as the initial heading; each branch below
        /// re-aims the beams from the launcher's own facing plus their fan offset.
        /// </summary>
        public override IEnumerator _Attack(Vector2 dir, float chargePercent = 1f, float offset = 0)
        {
            // Clearing the local rotation makes transform.right follow only the parent's
            // orientation.
            transform.localRotation = Quaternion.identity;
            beamOn = true;
            if (ResetIndex)
                ShootingIndex = 0;
            List<Beam> beams = new List<Beam>();

            // Each shot takes slot _i in order, or a random slot when RandomIndex is set.
            // ShootingIndex is advanced first, so with three paths AutoRevert flips Revert on the
            // 3rd, 6th, ... shot, before that shot's angle is taken.
            for (int _i = 0; _i < NumberOfShots; _i++)
            {
                ShootingIndex++;
                int i = _i;
                if(RandomIndex)
                    i = Random.Range(0, SpreadPathCount);
                if(ShootingIndex % SpreadPathCount == 0 && AutoRevert)
                {
                    Revert = !Revert;
                }

                beams.Add(CreateBeam(dir, GetAngleOffset(i)));
            }
            // The owning gun is told once per attack, after all the beams exist.
            if (OwnerGun)
            {
                OwnerGun.OnLauncherBeginFire(this);
            }

            switch (BeamModes)
            {
                // Instant mode aims and shows every beam together, holds them for 0.1 seconds,
                // then switches them off.
                case BeamModes.InstantMode:
                    foreach(var beam in beams)
                    {
                        beam.transform.SetDirection2D(Quaternion.Euler(0, 0, beam.angleOffset)*(transform.lossyScale.x > 0
                            ? transform.right
                            : -transform.right));
                        beam.gameObject.SetActive(true);
                    }
                    yield return new WaitForSeconds(0.1f);

                foreach (var beam in beams)
                    {
                        beam.BeamOff();
                    }
                    break;

                case BeamModes.BezierNodesMode:
                case BeamModes.SpeedNodesMode:
                default:
                    // The owner is treated as a PlayerActor and its facing is locked while the
                    // beams are live; the lock is released after the loop below.
                    float curDuration = 0;
                    if (ownerActor)
                    {
                        ((PlayerActor)ownerActor).LockDirectionWhileShooting = true;
                    }
                    foreach(var beam in beams)
                    {
                        beam.gameObject.SetActive(true);
                    }

                    // For example, MaxDuration 2 with a multiplier of 1.5 keeps the beams up for
                    // at most 3 seconds.
                    float duration = MaxDuration * MaxDurationMult;
                    // Runs at least one frame even when the duration is zero. Each frame re-aims
                    // every beam by its fan offset and moves its origin half the beam's real width
                    // ahead of the launcher, so the beams follow the launcher as it moves or
                    // turns.
                    do
                    {
                        curDuration += Time.deltaTime;

                        foreach(var beam in beams)
                        {
                            beam.transform.SetDirection2D(Quaternion.Euler(0, 0, beam.angleOffset)*(transform.lossyScale.x > 0
                            ? transform.right
                                : -transform.right));

                            beam.transform.position = transform.position +
                                                      (transform.lossyScale.x > 0 ? beam.transform.right : -beam.transform.right) *
                                                      (beam.GetRealWidthByIndex(Beam.GetSizeIndexByBulletSize(BulletSize)) * 0.5f);
                        }

                        yield return null;
                    } while (beamOn && curDuration < duration);
                    yield return null;

                    foreach (var beam in beams)
                    {
                        // The shrink runs as a coroutine on each beam's own object rather than on
                        // this launcher.
                        beam.StartCoroutine(beam.shrinkBeam());
                    }
                    if (ownerActor)
                    {
                        ((PlayerActor)ownerActor).LockDirectionWhileShooting = false;
                    }
                    break;
            }

            beamOn = false;
        }

        /// <summary>
        /// Ends node-mode beams early: the loop in _Attack sees beamOn false on its next frame and
        /// shrinks them. Instant mode does not read the flag.
        /// </summary>
        public override void EndAttack()
        {
            beamOn = false;
        }

        /// <summary>
        /// Pulls the player's final stats. The shot count also sets the fan size, so every shot
        /// gets its own slot; for example, 4 shots with 15-degree spacing fan out at 22.5, 7.5,
        /// -7.5 and -22.5.
        /// </summary>
        public override void UpdateAttr()
        {
            MaxDurationMult = (float)kBulletLifeSpanMult;
            SpeedMult = (float)kBulletSpeedMult;
            NumberOfShots = (int)kBulletCount;
            DamageMult = (float)kBulletDamageMult;
            BulletSize = (float)kBulletSize;
            SpreadPathCount = NumberOfShots;
        }
    }
}
