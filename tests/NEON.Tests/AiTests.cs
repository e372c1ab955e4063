/*
 * Tests of the behaviour tree's tasks. Each test builds a monster in the spawn room whose
 * BehaviorTree holds a sequence of tasks, usually ending in a Mark. The test steps the loop and
 * reads how far the sequence got from the Mark's run count and recorded values. Query tasks are
 * checked through shared variables, which the tree looks up by name. Movement tasks are checked
 * through the monster's transform, Rigidbody2D and Mover. Each test calls Start first, which boots
 * the game without the walker and keeps the player.
 */
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Behaviors;
using NEON.Framework;
using NEON.Game;
using UnityEngine;
using Xunit;

namespace NEON.Tests
{
    /// <summary>
    /// Jobs D1 to D6: the game's tasks run by the behaviour tree on the loop.
    /// </summary>
    public class AiTests : GameTest
    {
        /// <summary>
        /// Counts its runs, so a test sees how far the sequence got; it can keep what a variable holds.
        /// </summary>
        internal class Mark : Action
        {
            /// <summary>
            /// Successful runs so far; tests reset it so that only later runs are counted.
            /// </summary>
            public int Runs;
            public SharedVector3 Seen;
            /// <summary>
            /// Seen's value at each run, in order, so a test sees what an earlier task wrote before
            /// this one ran.
            /// </summary>
            public readonly List<Vector3> Values = new List<Vector3>();

            public override TaskStatus OnUpdate()
            {
                Runs++;
                Values.Add(Seen.Value);
                return TaskStatus.Success;
            }
        }

        private PlayerActor player;

        /// <summary>
        /// Each test calls this first; it keeps the booted player for the asserts.
        /// </summary>
        private void Start()
        {
            player = BootWithoutWalker();
        }

        /// <summary>
        /// Separate instances with one name stand for the same tree variable: the query test writes
        /// through one and reads through another.
        /// </summary>
        private static SharedVector3 Shared(string name) => new SharedVector3 { Name = name, IsShared = true };

        /// <summary>
        /// A monster of the spawn room standing at x with a circle body, a Mover and the tree.
        /// </summary>
        private static MonsterActor Monster(float x, params Task[] tasks)
        {
            var go = new GameObject("AiMonster", typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(Mover), typeof(Animator));
            // Built inactive so that the actor and the tree wake only once shape and tasks are in
            // place, since Unity defers Awake and OnEnable on inactive objects.
            go.SetActive(false);
            go.transform.SetParent(SpawnRoom.transform, false);
            go.transform.localPosition = new Vector3(x, 0, 0);
            go.layer = LayerMask.NameToLayer("Monster");
            var body = go.GetComponent<CircleCollider2D>();
            // The body centre sits half a unit above the root, the height the sight test casts its
            // ray from.
            body.offset = new Vector2(0, 0.5f);
            var monster = go.AddComponent<MonsterActor>();
            monster.shape = body;
            go.AddComponent<BehaviorTree>().Tasks.AddRange(tasks);
            go.SetActive(true);
            return monster;
        }

        [Fact]
        public void A_monster_sees_the_player_along_a_clear_line_only()
        {
            Start();
            var mark = new Mark();
            // The Mark runs only while CanSeePlayer succeeds, so its count shows whether the
            // player was seen within 10 units.
            Monster(8, new CanSeePlayer { BlockingLayers = LayerMask.GetMask("Ground", "Player"), maxDistance = 10, RayOffset = new Vector2(0, 0.5f) }, mark);
            Engine.Run(3);
            Assert.True(mark.Runs > 0);

            var wall = new GameObject("Wall", typeof(BoxCollider2D));
            wall.layer = LayerMask.NameToLayer("Ground");
            // The wall is at x 5, at the ray's height of 0.5, on the line the test expects it to
            // block.
            wall.transform.position = new Vector3(5, 0.5f, 0);
            Engine.Run(1);
            // One step lets the new wall take part in casts; the count is cleared after that step,
            // so only runs made with the wall in place count.
            mark.Runs = 0;
            Engine.Run(3);
            Assert.Equal(0, mark.Runs);
        }

        [Fact]
        public void Queries_write_their_results_into_the_trees_variables()
        {
            Start();
            var mark = new Mark { Seen = Shared("ToPlayer") };
            // With FlipWhenFacingLeft false the stored vector is plain player minus monster, which
            // the first assert compares.
            var monster = Monster(8, new GetVectorToPlayer { StoreValue = Shared("ToPlayer"), FlipWhenFacingLeft = false },
                new GetRoomMonsterCount { SavedVariable = new SharedInt { Name = "Count", IsShared = true } }, mark);
            RunUntil(() => mark.Runs > 0);
            var tree = monster.GetComponent<BehaviorTree>();
            Assert.Equal(player.transform.position - monster.transform.position, (Vector3)tree.GetVariable("ToPlayer").GetValue());
            Assert.Equal(mark.Values[0], (Vector3)tree.GetVariable("ToPlayer").GetValue());
            Assert.Equal(2, tree.GetVariable("Count").GetValue());
        }

        [Fact]
        public void A_monster_listed_in_its_room_finds_the_nearest_other_monster()
        {
            Start();
            var mark = new Mark { Seen = Shared("ToMonster") };
            var monster = Monster(8, new GetVectorToNearestMonster { StoreValue = Shared("ToMonster"), FlipWhenFacingLeft = false }, mark);
            // The nearest-monster search looks through the room's mons list, so both monsters are
            // added by hand. 5 minus 8 gives an x of -3, compared to one decimal.
            SpawnRoom.mons.Add(monster);
            SpawnRoom.mons.Add(Monster(5));
            RunUntil(() => mark.Runs > 0);
            Assert.Equal(-3, mark.Values[0].x, 1);
        }

        [Fact]
        public void A_vector_to_an_object_succeeds_once_the_object_is_there_and_a_new_search_waits_for_its_spot()
        {
            Start();
            var target = new SharedGameObject();
            var afterVector = new Mark();
            var afterSearch = new Mark { Seen = Shared("Spot") };
            Monster(8, new GetVectorToObject { Object = target, StoreValue = Shared("ToObject") }, afterVector,
                new GetEmptyPosition { Result = Shared("Spot") }, afterSearch);
            // With no object set, the first task does not succeed, so nothing after it runs.
            Engine.Run(2);
            Assert.Equal(0, afterVector.Runs);

            target.Value = player.gameObject;
            // Two searches prove the sequence restarted. No stored spot equals the zero vector,
            // the unset default, so the Mark never read Spot before GetEmptyPosition wrote it.
            RunUntil(() => afterSearch.Runs >= 2);
            Assert.True(afterVector.Runs >= 2);
            Assert.DoesNotContain(Vector3.zero, afterSearch.Values);
        }

        [Fact]
        public void A_walker_stops_short_of_the_wall_and_brakes_to_a_stand()
        {
            Start();
            var mark = new Mark();
            // The walker starts at local x 6 and walks right at speed 3. The Mark runs only after
            // StopMoving has braked, with the walker between 10.5 and 12, at rest and still facing
            // right.
            var walker = Monster(6, new GroundMove { GoRight = true, MovementSpeed = 3 }, new StopMoving(), mark);
            RunUntil(() => mark.Runs > 0, 600);
            Assert.InRange(walker.transform.position.x, 10.5f, 12f);
            Assert.Equal(Vector2.zero, walker.GetComponent<Rigidbody2D>().velocity);
            Assert.True(walker.isFacingRight);
        }

        [Fact]
        public void A_tree_disabled_while_its_monster_brakes_gives_the_monster_its_gravity_back()
        {
            Start();
            var monster = Monster(6, new StopMoving { DeltaAcceleration = 0.1f });
            monster.GetComponent<Rigidbody2D>().velocity = Vector2.right * 5;
            // With a low DeltaAcceleration, braking from speed 5 lasts longer than two steps, and
            // during it the Mover's gravity is off.
            Engine.Run(2);
            Assert.False(monster.GetComponent<Mover>().HasGravity);
            // Disabling the tree mid-brake must give gravity back at once, with no step in
            // between.
            monster.GetComponent<BehaviorTree>().enabled = false;
            Assert.True(monster.GetComponent<Mover>().HasGravity);
        }

        [Fact]
        public void A_flyer_reaches_its_place_by_the_target_and_succeeds()
        {
            Start();
            var mark = new Mark();
            // The target is set first, then the flyer heads for a place 2 units from it at exactly
            // 90 degrees, which the assert puts straight above the player within 0.5.
            var flyer = Monster(7, new TargetToPlayer(), new FlyToTarget { DistanceFromTarget = 2, MinDegree = 90, MaxDegree = 90 }, mark);
            flyer.GetComponent<Mover>().HasGravity = false;
            RunUntil(() => mark.Runs > 0, 600);
            Assert.True(Vector3.Distance(player.transform.position + Vector3.up * 2, flyer.transform.position) < 0.5f);
            Assert.Same(player.gameObject, flyer.GetTarget());
        }

        [Fact]
        public void A_flyer_hitting_the_wall_aborts_its_flight_runs_its_guarded_branch_and_flies_back()
        {
            Start();
            var direction = Shared("Direction");
            direction.Value = Vector3.right;
            var turned = new Mark { Seen = Shared("Direction") };
            // The flyer flies straight along Direction (right) for 20 units at angle 0, starting 3
            // units above its spawn point.
            var flyer = Monster(8, new FlyAwayStraight { Direction = direction, MinDegree = 0, MaxDegree = 0, RandomDistance = false, Distance = 20, MovementSpeed = 3 });
            flyer.GetComponent<Mover>().HasGravity = false;
            flyer.transform.position += Vector3.up * 3;
            var reflect = new ReflectVector2IfCollide { vectorToReflect = Shared("Direction"), CollisionLayers = LayerMask.GetMask("Ground") };
            // The guarded tasks run beside the flight: on touching Ground, the reflect task turns
            // Direction from right to left and aborts the flight, and the Mark records the new
            // value.
            flyer.GetComponent<BehaviorTree>().Guarded.AddRange(new Task[] { reflect, turned });
            RunUntil(() => turned.Runs > 0, 600);
            var atWall = flyer.transform.position.x;
            Assert.Equal(Vector3.left, turned.Values[0]);
            Engine.Run(30);
            // Thirty steps later the flyer must be over a unit left of where it hit the wall, so
            // it flew back along the reflected direction.
            Assert.True(flyer.transform.position.x < atWall - 1);
        }

        [Fact]
        public void A_minion_joins_the_players_followers_and_leaves_them()
        {
            Start();
            var minion = new GameObject("Minion").AddComponent<FollowingMinionActor>();
            var tree = minion.gameObject.AddComponent<BehaviorTree>();
            tree.Tasks.Add(new BeginFollow());
            // Sending this event name runs StopFollow, which removes the minion from the player's
            // followers.
            tree.EventBranches["Leave"] = new List<Task> { new StopFollow() };
            Engine.Run(1);
            Assert.Contains(minion, player.FollowingMinions);

            tree.SendEvent("Leave");
            Engine.Run(1);
            Assert.DoesNotContain(minion, player.FollowingMinions);
        }

        [Fact]
        public void A_boss_is_untouchable_while_it_transforms_after_hurting_itself()
        {
            Start();
            var mark = new Mark();
            var boss = Monster(7, new DeductHP { amount = 30 }, new BossTransform { IsGodLike = true, TransformTime = 0.5f, TransformType = 2 }, mark);
            var hp = boss.gameObject.AddComponent<HitPoints>();
            // HitPoints is added after the tree is live. DeductHP takes 30 of the 100, and during
            // the 0.5 s transform the boss is god-like with _trans set.
            hp.CurrentHp = hp.MaxHp = 100;
            Engine.Run(2);
            Assert.Equal(70, hp.CurrentHp);
            Assert.True(hp.isGodLike);
            Assert.True(boss.GetComponent<Animator>().GetBool("_trans"));
            RunUntil(() => mark.Runs > 0);
            Assert.False(hp.isGodLike);
        }

        [Fact]
        public void Die_sent_as_an_event_runs_the_death_branch_and_destroys_the_monster()
        {
            Start();
            var spawn = SpawnRoom;
            var monster = spawn.mons[0];
            // ForceDie runs the death branch: one step later the monster still exists with _isDead
            // set, and ten steps on it is destroyed and counted as a kill.
            monster.GetComponent<HitPoints>().ForceDie();
            Engine.Run(1);
            Assert.True(monster);
            Assert.True(monster.GetComponent<Animator>().GetBool("_isDead"));
            Engine.Run(10);
            Assert.False(monster);
            Assert.Equal(1, Global.GetPlayerState<NEONPlayerState>().MonstersKilled);

            var godly = new Mark();
            // After KillAllMonsters the room has no active monster, and the killer's own HitPoints
            // ends god-like from SetGodLike.
            var killer = Monster(0, new SetGodLike { Value = true }, new KillAllMonsters(), godly);
            killer.gameObject.AddComponent<HitPoints>();
            RunUntil(() => godly.Runs > 0);
            Assert.Equal(0, spawn.ActiveMonsterCount);
            Assert.True(killer.GetComponent<HitPoints>().isGodLike);
        }
    }
}
