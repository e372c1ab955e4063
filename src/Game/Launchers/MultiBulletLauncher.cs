/*
 * Fires bullets as BulletLauncher does but gives each shot an updater from Updaters in turn, by
 * shot index, optionally shuffled per attack. UpdateAttr also pushes the speed stat to every
 * updater in the list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NEON.Game.Bullets;
using Sirenix.OdinInspector;
using UnityEngine;

namespace NEON.Game.Launchers
{
    /// <summary>
    ///     Launcher fires with bullets with Fixed sequence of updaters
    /// </summary>
    public class MultiBulletLauncher : BulletLauncher
    {
        [TabGroup("Multi")] public List<BulletUpdater> Updaters = new List<BulletUpdater>();

        protected int Count;

        [TabGroup("Multi")] public bool RandomUpdater = false;
        protected override void Awake()
        {
            base.Awake();
            Count = Updaters.Count;
        }


        public override void UpdateAttr()
        {
            base.UpdateAttr();
            foreach (var item in this.Updaters)
            {
                item.BulletSpeedMult = (float)kBulletSpeedMult;
            }
        }

        /// <summary>
        /// This is not an iterator, so the shuffle happens as soon as _Attack is called, before the
        /// base coroutine runs.
        /// </summary>
        public override IEnumerator _Attack(Vector2 dir, float chargePercent = 1f, float offset = 0f)
        {
            if(RandomUpdater) Updaters = Updaters.OrderBy(_ => UnityEngine.Random.Range(0f, 1f)).ToList();
            return base._Attack(dir, chargePercent, offset);
        }
        protected override Bullet FireABullet(int i, float offset)
        {
            // The index wraps: with 3 updaters, shot index 4 uses Updaters[1]. The list must be
            // non-empty.
            Updater = Updaters[i % Updaters.Count];
            return base.FireABullet(i, offset);
        }
    }
}
