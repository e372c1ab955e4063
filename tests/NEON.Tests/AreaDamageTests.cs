/*
 * Tests of area damage on monsters made by DamageTests.Monster, which start at 100 HP unless given
 * another value. The sources are an explosion, a pooled timing bomb, DamageVolume,
 * TimedDamageVolume and ParalyzeHost. Each test places monsters and a source, steps the loop, and
 * checks HP, positions, the camera, the pool and which components are enabled.
 */
using System.Linq;
using BehaviorDesigner.Runtime;
using FMODUnity;
using NEON.Framework;
using NEON.Game;
using NEON.Game.Elements;
using NEON.Game.Managers;
using UnityEngine;
using Xunit;
using static NEON.Tests.DamageTests;

namespace NEON.Tests
{
    /// <summary>
    /// Jobs C4 and C5: explosions and the timing bomb, damage zones and paralysis, on monsters
    /// hovering in the spawn room's upper half (DamageTests.Monster).
    /// </summary>
    public class AreaDamageTests : GameTest
    {
        [Fact]
        public void An_explosion_hurts_and_pushes_what_is_in_its_radius_and_shakes_the_camera()
        {
            Boot();
            // The origin is at x -10. near sits 1.5 units away and takes all 40 damage; far sits 6
            // units away and stays at 100.
            var near = Monster(new Vector2(-8.5f, 5));
            var far = Monster(new Vector2(-4, 5));
            var camera = Camera.main.transform;
            var rest = camera.position;

            ExplosionHelper.AddExplosionWithShake(new DamageInfo { damage = 40, damageOrigin = new Vector2(-10, 5), targetFilter = Factions.All });
            Assert.Equal(60, near.CurrentHp);
            Assert.Equal(100, far.CurrentHp);
            // The shake moves the camera at once. 25 steps later it is back at rest, and near has
            // been pushed away from the origin.
            Assert.NotEqual(rest, camera.position);
            Assert.Contains("event:/SFX/Attack/Sfx_attack_bomb_explosion", RuntimeManager.Played);

            Engine.Run(25);
            Assert.True(near.transform.position.x > -7.5f);
            Assert.Equal(new Vector3(-4, 5, 0), far.transform.position);
            Assert.Equal(rest, camera.position);
        }

        [Fact]
        public void The_timing_bomb_explodes_when_its_time_runs_out_and_tells_its_old_parent()
        {
            Boot();
            var hp = Monster(new Vector2(-8, 5), 500);
            var pools = Global.GetService<PoolsManager>();
            var id = Example.Scenes.PoolId(Example.Scenes.TimingBombNote);
            var bomb = pools.Spawn<TimingBomb>(id, new Vector2(-9, 5));
            // Reparented while keeping its world position, so the room is the parent the time-up
            // event reports.
            bomb.transform.SetParent(SpawnRoom.transform, true);
            Transform told = null;
            bomb.OnTimeUpEvent.AddListener((b, parent) => told = parent);

            // 170 steps leave the 500 HP monster untouched. By step 190 the blast has taken 200,
            // and the bomb is back in its pool, inactive.
            Engine.Run(170);
            Assert.Equal(500, hp.CurrentHp);
            Engine.Run(20);
            Assert.Equal(300, hp.CurrentHp);
            Assert.Same(SpawnRoom.transform, told);
            Assert.False(bomb.gameObject.activeSelf);
            Assert.Contains(bomb.gameObject, pools.PoolData.Pools[id].stack);
        }

        [Fact]
        public void A_damage_volume_hurts_a_body_once_per_interval_while_it_stays_inside()
        {
            Boot();
            var zone = new GameObject("Fire");
            zone.SetActive(false);
            zone.transform.position = new Vector3(-8, 5, 0);
            // Configured while inactive and switched on after the monster is placed, so the first
            // hit lands on activation.
            zone.AddComponent<BoxCollider2D>().isTrigger = true;
            var volume = zone.AddComponent<DamageVolume>();
            volume.damage = 10;
            volume.damageDelay = 0.5f;
            volume.targetFilter = Factions.Monster;
            var hp = Monster(new Vector2(-8, 5));
            zone.SetActive(true);

            Assert.Equal(90, hp.CurrentHp);
            // The 0.5 s interval after the first hit ends between step 28 and step 32.
            Engine.Run(28);
            Assert.Equal(90, hp.CurrentHp);
            Engine.Run(4);
            Assert.Equal(80, hp.CurrentHp);

            // Staying out of the zone for 90 steps costs nothing; coming back hurts within 3 steps
            // instead of after a full interval.
            hp.transform.position = new Vector3(-3, 5, 0);
            Engine.Run(90);
            Assert.Equal(80, hp.CurrentHp);
            hp.transform.position = new Vector3(-8, 5, 0);
            Engine.Run(3);
            Assert.Equal(70, hp.CurrentHp);
        }

        [Fact]
        public void A_timed_damage_volume_hurts_everything_inside_each_tick_and_paralysis_stuns_its_host_in_cycles()
        {
            Boot();
            var zone = new GameObject("Pulse");
            zone.SetActive(false);
            zone.transform.position = new Vector3(-8, 5, 0);
            var box = zone.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            // A box 4 wide centred on -8 spans -10 to -6, so both monsters are inside. Each takes
            // 5 on activation and 5 more after 61 steps.
            box.size = new Vector2(4, 1);
            var volume = zone.AddComponent<TimedDamageVolume>();
            volume.damage = 5;
            volume.damageDelay = 1;
            volume.targetFilter = Factions.Monster;
            var a = Monster(new Vector2(-9, 5));
            var b = Monster(new Vector2(-7, 5), 100, typeof(MonsterActor));
            zone.SetActive(true);
            Assert.Equal(new[] { 95f, 95f }, new[] { a.CurrentHp, b.CurrentHp });
            Engine.Run(61);
            Assert.Equal(new[] { 90f, 90f }, new[] { a.CurrentHp, b.CurrentHp });

            var paralyze = Child(b.gameObject, "Paralysis");
            paralyze.SetActive(false);
            var host = paralyze.AddComponent<ParalyzeHost>();
            host.Interval = 1;
            host.StunTime = 0.25f;
            // Activation stuns b at once, disabling its tree and Mover. The 0.25 s stun is over
            // within 16 steps, and the next stun starts within the following 50.
            paralyze.SetActive(true);
            var tree = b.GetComponent<BehaviorTree>();
            Assert.False(tree.enabled || b.GetComponent<Mover>().enabled);
            Engine.Run(16);
            Assert.True(tree.enabled && b.GetComponent<Mover>().enabled);
            Engine.Run(50);
            Assert.False(tree.enabled);
        }

        [Fact]
        public void Paralysis_removed_mid_stun_frees_its_host()
        {
            Boot();
            var monster = Monster(new Vector2(-7, 5), 100, typeof(MonsterActor));
            var paralyze = Child(monster.gameObject, "Paralysis");
            paralyze.SetActive(false);
            var host = paralyze.AddComponent<ParalyzeHost>();
            host.Interval = 1;
            host.StunTime = 0.25f;
            paralyze.SetActive(true);
            // Destroy takes effect at the end of the frame, after the stun has begun; the removal
            // must still re-enable the tree, the Mover and the child Animator.
            Object.Destroy(host);
            Engine.Run(30);
            Assert.True(monster.GetComponent<BehaviorTree>().enabled && monster.GetComponent<Mover>().enabled);
            Assert.True(monster.GetComponentInChildren<Animator>().enabled);
        }
    }
}
