/*
 * Despawns a pooled object LifeSpan seconds after each spawn, using a timer coroutine started from
 * OnSpawn.
 */
using NEON.Framework;
using System.Runtime.CompilerServices;
using UnityEngine;
namespace NEON.Game
{
    public class PooledTimed : Poolable
    {
        public override void OnSpawn()
        {
            StartCoroutine(time());
        }

        private System.Collections.IEnumerator time()
        {
            yield return new WaitForSeconds(LifeSpan);
            Despawn();
        }
    }
}
