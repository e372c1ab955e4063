/*
 * Tests of PoolsManager on the battle boot scene, which the constructor starts and runs three
 * times before fetching the manager. Spawn takes a pool index and an optional position and returns
 * the instance, or null for an index outside the configured pools; instances come off a per-pool
 * stack and go back onto it when their life ends. The tests check the preload size, growth past
 * it, reuse, replacement of a destroyed entry, return when particles stop, and explicit life
 * spans.
 */
using NEON.Framework;
using NEON.Game;
using UnityEngine;
using Xunit;

namespace NEON.Tests
{
    /// <summary>
    /// Job A6: the object pools of PoolConfig (the example's pool 0 is a timed spark living
    /// 0.5 s, pool 1 a particle effect returning itself when it stops).
    /// </summary>
    public class PoolTests : GameTest
    {
        private readonly PoolsManager pools;

        public PoolTests()
        {
            Engine.Start("BootBattle");
            Engine.Run(3);
            pools = Global.GetService<PoolsManager>();
        }

        [Fact]
        public void Spawned_objects_come_from_the_preloaded_stack_and_timed_ones_return_to_it()
        {
            // Pool 0 preloads 2; taking 3 empties the stack and creates a third, and after 40 runs
            // all three are back, so the stack holds 3.
            var stack = pools.PoolData.Pools[0].stack;
            Assert.Equal(2, stack.Count);
            var a = pools.Spawn<PooledTimed>(0, new Vector2(1, 2));
            var b = pools.Spawn<PooledTimed>(0);
            var c = pools.Spawn<PooledTimed>(0);
            Assert.Empty(stack);
            Assert.Equal(new Vector3(1, 2, 0), a.transform.position);
            Assert.True(a.gameObject.activeSelf && b.gameObject.activeSelf && c.gameObject.activeSelf);

            Engine.Run(40);
            Assert.False(a.gameObject.activeSelf || b.gameObject.activeSelf || c.gameObject.activeSelf);
            Assert.Equal(3, stack.Count);
            // After all three return, c is expected on top of the stack and is handed out next.
            Assert.Same(c.gameObject, pools.Spawn(0, Vector2.zero));
        }

        [Fact]
        public void A_destroyed_instance_on_the_stack_is_replaced_by_one_timed_spawn()
        {
            var stack = pools.PoolData.Pools[0].stack;
            // Destroying the top entry in place leaves a destroyed object on the stack, yet Spawn
            // still gives a live, active spark.
            Object.DestroyImmediate(stack.Peek());
            var spark = pools.Spawn(0, Vector2.zero);
            Assert.True(spark != null && spark.activeSelf);
            // At 20 runs the spark is still within its timed life; by 40 it is back on the stack
            // exactly once.
            Engine.Run(20);
            Assert.True(spark.activeSelf);
            Engine.Run(20);
            Assert.Single(stack, g => g == spark);
        }

        [Fact]
        public void A_pooled_effect_returns_when_its_particles_stop()
        {
            var puff = pools.Spawn(1, Vector2.zero);
            var timed = pools.Spawn<Poolable>(1, Vector2.zero);
            // Both the plain puff and the one given a 5 life span are back on the stack after 70
            // runs, the latter exactly once.
            timed.SetLifeSpan(5f);
            Assert.True(puff.GetComponent<ParticleSystem>().isPlaying);
            Engine.Run(70);
            Assert.False(puff.activeSelf);
            Assert.Contains(puff, pools.PoolData.Pools[1].stack);
            Assert.Single(pools.PoolData.Pools[1].stack, g => g == timed.gameObject);
        }

        [Fact]
        public void Ids_outside_the_config_spawn_nothing_and_set_life_spans_expire()
        {
            // Pools.Count is one past the last valid index and -1 is below the first; both give
            // null.
            Assert.Null(pools.Spawn(pools.PoolData.Pools.Count, Vector2.zero));
            Assert.Null(pools.Spawn(-1, Vector2.zero));

            var puff = pools.Spawn<Poolable>(1, Vector2.zero);
            // A 0.1 life span ends within 10 runs, setting LifeSpanEnded and deactivating the
            // object.
            puff.SetLifeSpan(0.1f);
            Engine.Run(10);
            Assert.True(puff.LifeSpanEnded);
            Assert.False(puff.gameObject.activeSelf);
        }
    }
}
