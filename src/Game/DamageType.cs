/*
 * Kinds of damage; Bullet is 0, so an unset DamageInfo.damageType reads Bullet.
 */
namespace NEON.Game
{
    public enum DamageType
    {
        Bullet,
        Melee,
        Explosion,
        Stun
    }
}
