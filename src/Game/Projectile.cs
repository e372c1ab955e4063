/*
 * A projectile type that adds no members to Poolable.
 */
using NEON.Framework;

namespace NEON.Game
{
    public class Projectile : Poolable
    {
    }
}
