/*
 * Tracks player health as hearts, shields and mana, stored in the player state's attribute table
 * rather than in fields. Incoming damage is sized by DamageLevel, taken from shields first and
 * then from hearts. IsAlive then decides death or plays the hit feedback. Each setter marks
 * stringDirty, so ToString rebuilds the cached letter string only after a change.
 */
using System.Collections;
using System.Text;
using NEON.Framework;
using NEON.Game.Managers;
using FMODUnity;
using UnityEngine;

namespace NEON.Game
{
    public class Hearts : Killable
    {
        private readonly PlayerStateFloat DamageCoolDown = "HurtInvincibilityTime";

        /// <summary>
        /// Starts at 2 when the game-state Level is above 4 and at 1 otherwise, or at 1 with
        /// Constant1Damage. For example, at level 6 a bad-luck roll gives 4, and DoubleDamage then
        /// makes it 8.
        /// </summary>
        public int DamageLevel
        {
            get
            {
                var dmg = Global.Gamestate.attrs.i("Level") > 4 ? 2 : 1;
                if (ps.Constant1Damage)
                    dmg = 1;

                if (ps.RandomDamageLevel)
                {
                    // The 0.5 luck roll decides whether the good-luck roll or the bad-luck roll is
                    // tried first. Only the second roll's branch runs when the first fails.
                    if (ps.TryLuck(0.5f))
                    {
                        if (ps.TryGoodLuck(0.2f, 0.3f))
                        {
                            dmg = 0;
                        }
                        else if (ps.TryBadLuck(0.2f, 0.3f))
                        {
                            dmg *= 2;
                        }
                    }
                    else
                    {
                        if (ps.TryBadLuck(0.2f, 0.3f))
                        {
                            dmg *= 2;
                        }
                        else if (ps.TryGoodLuck(0.2f, 0.3f))
                        {
                            dmg = 0;
                        }
                    }
                }

                if (ps.DoubleDamage)
                {
                    dmg *= 2;
                }

                return dmg;
            }
        }
        protected override bool isDamageCD()
        {
            // Uses unscaled real time, so slowing or pausing Time.timeScale does not stretch the
            // hurt cooldown.
            return Time.realtimeSinceStartup - LastTimeDamaged < DamageCoolDown;
        }

        public int currentArmor
        {
            get => ps.attrs.i(SHIELDS);
            set
            {
                stringDirty = true;
                // Current values are clamped to [0, max] on write. Raising or lowering a max does
                // not adjust the current value.
                value = Mathf.Clamp(value, 0, maxArmor);
                ps.attrs.Set(SHIELDS, value);
            }
        }

        public int currentHearts
        {
            get => ps.attrs.i(HEARTS);
            set
            {
                stringDirty = true;
                value = Mathf.Clamp(value, 0, maxHearts);
                ps.attrs.Set(HEARTS, value);
            }
        }

        public int currentManas
        {
            get => ps.attrs.i(MANAS);
            set
            {
                stringDirty = true;
                value = Mathf.Clamp(value, 0, maxManas);
                ps.attrs.Set(MANAS, value);
            }
        }

        const string HEARTS = "CurrentHearts";
        const string MAXHEARTS = "MaxHearts";
        const string SHIELDS = "CurrentShields";
        const string MAXSHIELDS = "MaxShields";
        const string MANAS = "CurrentMana";
        const string MAXMANAS = "MaxMana";

        /// <summary>
        /// Falls back to a scene search each time Global.PlayerState is not a NEONPlayerState.
        /// </summary>
        private NEONPlayerState ps => Global.PlayerState as NEONPlayerState ?? FindObjectOfType<NEONPlayerState>();

        public int maxHearts
        {
            get => ps.attrs.i(MAXHEARTS);
            set
            {
                stringDirty = true;
                ps.attrs.Set(MAXHEARTS, value);
            }
        }

        public int maxManas
        {
            get => ps.attrs.i(MAXMANAS);
            set
            {
                stringDirty = true;
                ps.attrs.Set(MAXMANAS, value);
            }
        }

        public int maxArmor
        {
            get => ps.attrs.i(MAXSHIELDS);
            set
            {
                stringDirty = true;
                ps.attrs.Set(MAXSHIELDS, value);
            }
        }

        private WaitForSeconds _cd;

        public bool stringDirty = true;

        // Start is called before the first frame update
        void Start()
        {
            _cd = new WaitForSeconds(DamageCoolDown);
            stringDirty = true;
            UnKillable = false;
        }


        ColorChanger cc;
        public bool isInvincible = false;
        string ToStringCache;

        public bool UnKillable;

        protected override bool DeductHP(DamageInfo damageInfo)
        {
            // Returning false means the hit is refused: the player is invincible, already out of
            // hearts, or the damage does not target the Player faction.
            if (isInvincible || currentHearts <= 0 || !damageInfo.targetFilter.HasFlag(Factions.Player))
            {
                return false;
            }


            var damageLevel = DamageLevel;

            // A luck roll of zero damage still counts as a hit taken, but nothing is deducted.
            if (damageLevel <= 0)
            {
                return true;
            }


            if (PlayerActor.isPlayerBlockMelee(damageInfo) || PlayerActor.isPlayerBlockDamage())
            {
                return true;
            }

            
            if (currentArmor > 0)
            {
                // Shields absorb first and any excess spills into hearts. For example, 1 shield
                // against damage 2 leaves 0 shields and takes 1 heart.
                if (currentArmor < damageLevel)
                {
                    damageLevel -= currentArmor;
                    currentArmor = 0;
                    currentHearts -= damageLevel;
                }
                else
                {
                    currentArmor -= damageLevel;
                }
            }
            else
            {
                currentHearts -= damageLevel;
            }

            Tracking.SendEvent("Player Hurt", Global.Gamestate.attrs.i("Level").ToString());

            stringDirty = true;

            return true;
        }

        private SpriteColorDelegate scd;

        protected override void Awake()
        {
            base.Awake();
            // Makes sure a SpriteColorDelegate exists for the on-hit color flash in IsAlive.
            scd = GetComponentInChildren<SpriteColorDelegate>();
            if (!scd)
            {
                scd = gameObject.AddComponent<SpriteColorDelegate>();
            }
        }

        protected override bool IsAlive()
        {
            // UnKillable keeps the player at one heart, so the death check below cannot pass.
            if (UnKillable && currentHearts <= 0) currentHearts = 1;
            // Death needs both hearts and shields at zero or below. Otherwise the hit gets a
            // camera shake and a color flash.
            if (currentHearts <= 0 && currentArmor <= 0)
            {
                Tracking.SendEvent("Player Dead", Global.Gamestate.attrs.i("Level").ToString());
                return false;
            }

            Camera.main.GetComponent<CameraShake>()?.Shake(0.2f, 30, 0.3f);
            if (!cc)
            {
                cc = Global.GetService<ColorChanger>();
            }

            cc.ApplyColorGradientSprite(scd, cc.OnHitCGradient, cc.OnHitDuration);
            return true;
        }

        public override void ApplyPushback(DamageInfo dinfo)
        {
            StartCoroutine(GetComponent<PlayerActor>().DoOnHit(dinfo.instigator));
        }

        IEnumerator InvincibleCoolDown()
        {
            yield return _cd;
        }


        /// <summary>
        /// Each heart or shield unit is a half. For example, max 6, current 3 and shields 3 build
        /// "HhoSs": one full heart, one half heart, one empty pair, one full shield and one half
        /// shield.
        /// </summary>
        public string BuildString()
        {
            var stringBuilder = new StringBuilder();
            var maxNormalHP = maxHearts;
            // Assigning currentHearts goes through the clamping setter and sets stringDirty again.
            currentHearts = currentHearts > maxHearts ? maxHearts : currentHearts;
            var normalHP = currentHearts;
            var fullLifeNumber = normalHP / 2;
            var outLifeNumber = (maxNormalHP - normalHP) / 2;
            var hasLastArmor = normalHP % 2 == 1;
            for (int i = 0; i < fullLifeNumber; i++)
            {
                stringBuilder.Append("H");
            }

            if (hasLastArmor)
            {
                stringBuilder.Append("h");
            }

            for (int i = 0; i < outLifeNumber; i++)
            {
                stringBuilder.Append("o");
            }

            var armor = currentArmor;
            if (armor <= 0)
            {
                return stringBuilder.ToString();
            }
            var armorNum = armor / 2;
            var hasLastHalfArmor = armor % 2 == 1;
            for (int i = 0; i < armorNum; i++)
            {
                stringBuilder.Append("S");
            }

            if (hasLastHalfArmor)
            {
                stringBuilder.Append("s");
            }

            return stringBuilder.ToString();
        }

        public override string ToString()
        {
            if (!stringDirty)
            {
                return ToStringCache;
            }

            ToStringCache = BuildString();
            // Cleared after BuildString, so the dirty flag set by the heart clamp inside
            // BuildString does not force another rebuild next call.
            stringDirty = false;
            return ToStringCache;
        }

        public bool CanPickupShileds()
        {
            return currentArmor < maxArmor;
        }

        public bool CanPickupHearts()
        {
            return currentHearts < maxHearts;
        }

        public bool CanPickupManas()
        {
            return currentManas < maxManas;
        }

        public void AddHeart(int value)
        {
            // The doubled amount is still capped at maxHearts by the setter.
            if (ps.DoubleHeartRecover)
            {
                value *= 2;
            }

            currentHearts += value;
        }

        public void AddShield(int value)
        {
            currentArmor += value;
        }

        public void AddMana(int value)
        {
            currentManas += value;
        }
    }
}
