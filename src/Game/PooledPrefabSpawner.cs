/*
 * Spawns a pooled prefab a set number of times from this object's position. If a BulletLauncher
 * sits on the same object, the prefab is fired through it; otherwise it is taken from the
 * PoolsManager and given a velocity. Awake hands the prefab ID to the launcher. Start waits for
 * the framework's Global instance, fetches the pool manager and then runs BeginSpawn.
 */
using NEON.Game;
using NEON.Game.Launchers;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
namespace NEON.Game
{
    public class PooledPrefabSpawner : MonoBehaviour
    {
        public enum SpawnModes
        {
            Start
        }

        public SpawnModes SpawnMode;
        [PooledPrefabID]
        public int prefab;
        public int SpawnCount = 1;
        public float SpawnInterval;
        public float PreSpawnDelay;
        public float SpawnForceMin;
        public float SpawnForceMax;
        public float SpawnAngle;

        private System.Collections.IEnumerator Start()
        {
            while (NEON.Framework.Global.Instance == null)
            {
                yield return null;
            }
            // Until this is set, Spawn does nothing unless a launcher is present.
            pm = NEON.Framework.Global.GetService<NEON.Framework.PoolsManager>();
            if (SpawnMode == SpawnModes.Start)
            {
                StartCoroutine(BeginSpawn());
            }
        }

        private BulletLauncher launcher;
        private NEON.Framework.PoolsManager pm;
        private void Awake()
        {
            launcher = GetComponent<BulletLauncher>();
            if (launcher != null)
                launcher.BulletID = prefab;
        }

        private System.Collections.IEnumerator BeginSpawn()
        {
            // The Spawned flag makes any later call end at once, so the sequence runs only once.
            if (Spawned)
                yield break;

            Spawned = true;
            if (PreSpawnDelay != 0f)
            {
                yield return new WaitForSeconds(PreSpawnDelay);
            }
            WaitForSeconds wait = null;
            // A single WaitForSeconds is created and reused, and waits happen only between spawns.
            // For example, 3 spawns at an interval of 0.5 fire at 0, 0.5 and 1.0 seconds after the
            // pre-spawn delay. A SpawnCount of zero spawns nothing.
            if ((SpawnInterval != 0f) && (SpawnCount > 1))
				wait = new WaitForSeconds(SpawnInterval);
				
            for (int i = 0; i < SpawnCount; i++)
            {
                Spawn();
                if (((i + 1) < SpawnCount) && (SpawnInterval != 0f))
                    yield return wait;
            }
        }

		private bool Spawned;
        [Sirenix.OdinInspector.Button]
        [Sirenix.OdinInspector.HideInEditorMode]
        private void Spawn()
        {
            if (launcher)
            {
                launcher.BulletSpeed = UnityEngine.Random.Range(SpawnForceMin, SpawnForceMax);
                // The direction is transform.right turned by a random angle of up to half of
                // SpawnAngle either way; for example, 30 gives -15 to 15 degrees.
                launcher.Attack(Quaternion.Euler(0, 0, UnityEngine.Random.Range(-SpawnAngle / 2, SpawnAngle / 2)) * transform.right);
            }
            else if (pm)
            {
                GameObject obj = pm.Spawn(prefab, transform.position);
                // When SpawnForceMax is zero, the spawned object's velocity is left untouched.
                if (SpawnForceMax != 0f)
                {
                    Rigidbody2D r2d = obj.GetComponent<Rigidbody2D>();
                    if (r2d)
                    {
                        r2d.velocity = Quaternion.Euler(0, 0, UnityEngine.Random.Range(-SpawnAngle / 2, SpawnAngle / 2)) * transform.right * UnityEngine.Random.Range(SpawnForceMin, SpawnForceMax);
                    }
                }
            }
        }
    }
}
