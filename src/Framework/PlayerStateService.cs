namespace NEON.Framework
{
    /// <summary>
    /// The player's attribute set, read through PlayerStateInt/PlayerStateFloat. It lives with
    /// Global, so the attributes carry across levels.
    /// </summary>
    public class PlayerState : PersistentService
    {
        public Attri attrs = new Attri();

        /// <summary>
        /// Start values of the keys the game reads. Hearts and shields count halves, two points
        /// a symbol. Values already set in the inspector are kept.
        /// </summary>
        private static readonly (string key, double value)[] StartValues =
        {
            ("CurrentHearts", 6),
            ("MaxHearts", 6),
            ("CurrentShields", 0),
            ("MaxShields", 6),
            ("CurrentMana", 0),
            ("MaxMana", 3),
            ("HurtInvincibilityTime", 1),
            ("Coin", 0),
            ("Key", 0),
            ("isFly", 0),
            ("SaveManaCore", 0),
            ("PlayerLevel", 1),
            ("FinalBulletLifeSpanMult", 1),
            ("FinalBulletCount", 1),
            ("FinalBulletDamageMult", 1),
            ("FinalBulletSizeMult", 1),
            ("FinalBulletSpeedMult", 1),
            ("BackAttackDamageMult", 1),
            ("FinalFireRate", 300),
        };

        protected override void Awake()
        {
            base.Awake();
            foreach (var (key, value) in StartValues)
            {
                if (!attrs.FixedValues.ContainsKey(key) && !attrs.Formulas.ContainsKey(key))
                    attrs.Set(key, value);
            }
        }
    }
}
