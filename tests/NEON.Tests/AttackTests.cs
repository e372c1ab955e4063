/*
 * Drives monsters' behaviour-tree attack, spawn and boss tasks through the running engine and
 * checks what each one leaves behind: animator flags, velocities, bullets, lost hearts, spawned
 * children and snake positions. Each test first calls Start, which boots the game and keeps the
 * player, and then builds monsters with Monster<T>. Timing is checked by running a fixed number of
 * engine steps and then asserting that something has or has not happened yet. A trailing
 * AiTests.Mark task in a tree counts how often the tasks before it have finished, so Runs going
 * above zero means the attack completed.
 */
using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Behaviors;
using NEON.Framework;
using NEON.Game;
using NEON.Game.Launchers;
using UnityEngine;
using Xunit;

namespace NEON.Tests
{
    /// <summary>
    /// Jobs E1 to E5: attacks, spawning, and the snake and ball bosses, run by the tree.
    /// </summary>
    public class AttackTests : GameTest
    {
        private PlayerActor player;

        private void Start()
        {
            // Each test calls this first, so every test gets a freshly booted game and the player
            // that boot returns.
            player = BootWithoutWalker();
        }

        /// <summary>
        /// A monster of the spawn room at (x, y) with a circle body, a Mover, an animator, HP and
        /// the tree.
        /// </summary>
        private static T Monster<T>(float x, float y, params Task[] tasks) where T : MonsterActor
        {
            var go = new GameObject("Attacker", typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(Mover), typeof(Animator));
            // Unity does not run Awake on an inactive object's components, so the monster stays
            // inactive until its collider, Mover, HitPoints and tree tasks are all in place, and
            // is only switched on at the end.
            go.SetActive(false);
            go.transform.SetParent(SpawnRoom.transform, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            go.layer = LayerMask.NameToLayer("Monster");
            var monster = go.AddComponent<T>();
            monster.shape = go.GetComponent<CircleCollider2D>();
            go.AddComponent<HitPoints>().CurrentHp = 100;
            // Tasks are appended in the order given, so a Mark passed last runs only after the
            // tasks before it have finished.
            go.AddComponent<BehaviorTree>().Tasks.AddRange(tasks);
            go.SetActive(true);
            return monster;
        }

        /// <summary>
        /// Reads the player's remaining hearts through the integer accessor, which truncates any
        /// fraction.
        /// </summary>
        private int Hearts => Global.PlayerState.attrs.i("CurrentHearts");

        [Fact]
        public void A_dash_winds_up_then_rushes_at_the_player_and_an_exploding_monster_hurts_it_in_reach()
        {
            Start();
            var dash = new DashAttack { PreAttackTime = 0.5f, dashDistance = 3, dashSpeed = 10, TriggerKeyAttack = "_atk", RecoveryTime = 0.1f };
            var dashed = new AiTests.Mark();
            var dasher = Monster<MonsterActor>(8, 3, dash, dashed);
            // Without gravity the dasher's velocity comes from the dash alone, so the direction
            // checks below are not disturbed by falling.
            dasher.GetComponent<Mover>().HasGravity = false;
            Engine.Run(2);
            // Two steps into a 0.5 s wind-up, the attack flag is already set but the body has not
            // moved.
            Assert.True(dasher.GetComponent<Animator>().GetBool("_atk"));
            Assert.Equal(Vector2.zero, dasher.GetComponent<Rigidbody2D>().velocity);
            // After 38 steps in all the dash has begun, and its velocity points left and down,
            // from (8, 3) toward the player.
            Engine.Run(36);
            var velocity = dasher.GetComponent<Rigidbody2D>().velocity;
            Assert.True(velocity.x < -5 && velocity.y < 0);
            // After 44 steps the recovery is still running, so the Mark has not run yet.
            Engine.Run(6);
            Assert.Equal(0, dashed.Runs);
            RunUntil(() => dashed.Runs > 0);

            var bomber = Monster<MonsterActor>(4, 0, new SuicideAttack
            {
                PreAttackTime = 0.5f, AttackDamage = 1, ExplosionRadius = 2, ExplosionPrefab = 1,
                TargetFilter = new[] { Factions.Player },
            });
            // The bomber's fuse is checked against the hearts taken here: after 20 steps nothing
            // is lost, and after 50 the explosion has hit the player and the bomber's own
            // HitPoints are disabled.
            var hearts = Hearts;
            Engine.Run(20);
            Assert.Equal(hearts, Hearts);
            Engine.Run(30);
            Assert.True(Hearts < hearts);
            Assert.False(bomber.GetComponent<HitPoints>().enabled);
        }

        [Fact]
        public void A_shooting_attack_fires_its_launcher_at_the_player_and_succeeds_after_its_recovery()
        {
            Start();
            var shot = new AiTests.Mark();
            var attack = new ShootLauncherAttack { Direction = new SharedVector3 { Value = Vector3.left }, PreAttackTime = 0.2f, RecoveryTime = 0.5f };
            var shooter = Monster<MonsterActor>(8, 0, attack, shot);
            var launcher = new GameObject("Launcher").AddComponent<BulletLauncher>();
            launcher.transform.SetParent(shooter.transform, false);
            launcher.transform.localPosition = new Vector3(0, 0.8f, 0);
            // The enemy launcher borrows the bullet ID of the player's gun so that it has a bullet
            // to fire.
            launcher.BulletID = player.Gun.GetComponentInChildren<BulletLauncher>().BulletID;
            // Ten steps stay inside the 0.2 s wind-up, so no bullet exists yet; by twenty exactly
            // one has been fired.
            Engine.Run(10);
            Assert.Empty(Object.FindObjectsOfType<Bullet>());
            Engine.Run(10);
            var bullet = Object.FindObjectsOfType<Bullet>().Single();
            Assert.True(bullet.Velocity.x < 0);
            // A monster's bullet must target the environment and the player, not monsters.
            Assert.Equal(Factions.Environment | Factions.Player, bullet.damageInfo.targetFilter);
            // The 0.5 s recovery keeps the attack from succeeding as soon as it fires; it succeeds
            // only once the bullet has cost the player a heart.
            Assert.Equal(0, shot.Runs);
            var hearts = Hearts;
            RunUntil(() => shot.Runs > 0);
            Assert.True(Hearts < hearts);
        }

        [Fact]
        public void A_boss_throwing_in_order_waits_for_the_last_throw_each_time()
        {
            Start();
            var thrown = new AiTests.Mark();
            Monster<MonsterActor>(-8, 0, new BossBoxLoot { AttackProbability = 9, LootCount = 3, isSpawnInOrder = true, InOrderSpawnDelay = 0.2f }, thrown);
            RunUntil(() => thrown.Runs == 1);
            // With three throws spaced 0.2 s apart, the tree does not start a second pass within
            // ten steps of the first one finishing, since each pass waits for its last throw.
            Engine.Run(10);
            Assert.Equal(1, thrown.Runs);
            RunUntil(() => thrown.Runs == 2);
        }

        [Fact]
        public void A_boss_moving_while_it_turns_pickups_into_shots_keeps_its_launcher_in_place()
        {
            Start();
            var boss = Monster<MonsterActor>(6, 0, new ChangeCoinToBomb(), new Hide { Duration = 5 });
            var launcher = new GameObject("Launcher").AddComponent<ProjectileLauncher>();
            launcher.transform.SetParent(boss.transform, false);
            launcher.BulletID = player.Gun.GetComponentInChildren<BulletLauncher>().BulletID;
            Engine.Run(1);
            // The boss is moved after the task has started, so the launcher would show any offset
            // if the task positioned it from the boss's old place.
            boss.transform.position += Vector3.left * 2;
            RunUntil(() => SpawnRoom.GetComponentsInChildren<Pickup>().Length == 0);
            Assert.Equal(Vector3.zero, launcher.transform.localPosition);
        }

        [Fact]
        public void A_jump_off_screen_aborted_in_its_fall_gives_back_its_endurance_and_its_hit_listener()
        {
            Start();
            var landedOnPlayer = new AiTests.Mark();
            var jumper = Monster<MonsterActor>(8, 0, new JumpOffScreenAttack { preAttackTime = 0.1f, GoingUpHeight = 5, StayOffScreenTime = 0.1f }, landedOnPlayer);
            var (tree, mover) = (jumper.GetComponent<BehaviorTree>(), jumper.GetComponent<Mover>());
            // An empty Hurt branch lets SendEvent abort the jump without running any reaction
            // tasks.
            tree.EventBranches["Hurt"] = new List<Task>();
            // it lands on the floor, not on the player or its minions
            foreach (var other in Object.FindObjectsOfType<Collider2D>().Where(c => c.gameObject.layer != LayerMask.NameToLayer("Ground")))
                Physics2D.IgnoreCollision(jumper.shape, other);
            // The jump is aborted only once its fall has begun, which is when a downward desired
            // velocity first appears.
            RunUntil(() => mover.DesiredVel.y < 0);
            tree.SendEvent("Hurt");
            // Aborting must restore the Mover's resistance to sudden force, which the jump had
            // switched on.
            Assert.False(mover.EndureSuddenForce);

            // the next run: a hit on the player before its fall does not count
            Engine.Run(2);
            // A player hit reported before the next fall must not make the jump count as landing
            // on the player, so the Mark never runs within 240 steps.
            player.GetComponent<Killable>().OnDamageEvent.Invoke(1, jumper);
            Engine.Run(240);
            Assert.Equal(0, landedOnPlayer.Runs);
        }

        [Fact]
        public void Spawn_tasks_add_monsters_to_the_room_and_pooled_things_under_it()
        {
            Start();
            var room = SpawnRoom;
            var prefab = room.mons[0].gameObject;
            var children = new List<GameObject>();
            var spawned = new AiTests.Mark();
            var mother = Monster<MonsterActor>(6, 3, new SpawnChildBall
            {
                MonsterPrefab = prefab, SpawnDistance = 1, SpawnDirection = Vector2.right,
                ChildBallList = new SharedGameObjectList { Value = children },
            }, new SpawnPrefab { PrefabID = 0, LifeSpan = 5 }, spawned);
            // The Die branch is emptied so that a death event cannot run any other tasks during
            // this test.
            mother.GetComponent<BehaviorTree>().EventBranches["Die"] = new List<Task>();
            RunUntil(() => spawned.Runs > 0);
            var child = children.Single().GetComponent<MonsterActor>();
            Assert.Contains(child, room.mons);
            Assert.Same(room.transform, child.transform.parent);
            // Children spawned by a mother ball drop no loot.
            Assert.True(child.IgnorLoot);
            Assert.Same(mother.gameObject, child.GetComponent<BehaviorTree>().GetVariable("MotherBall").GetValue());
            // The pooled prefab is spawned at the mother's position and placed under the spawn
            // room.
            Assert.Contains(room.GetComponentsInChildren<PooledTimed>(), p => p.transform.position == mother.transform.position);
        }

        [Fact]
        public void A_three_node_snake_knows_its_ends_and_teleports_as_a_whole()
        {
            Start();
            var moved = new AiTests.Mark();
            // Three nodes at x −9, −8 and −7 on y 5; only the last one, the tail, gets tasks:
            // hide, set a target at x 30, teleport the snake's ends, then mark.
            var nodes = Enumerable.Range(0, 3).Select(i => Monster<SnakeNodeActor>(-9 + i, 5, i < 2 ? new Task[0] : new Task[]
            {
                new Hide { Duration = 0.2f }, new SetSnakePosition { TargetPoistion = new Vector3(30, 5, 0) },
                new SnakeEndTeleport(), moved,
            })).ToArray();
            for (var i = 0; i < 3; i++)
            {
                nodes[i].GetComponent<Mover>().HasGravity = false;
                // The links form a chain: node 0 has no previous node and node 2 has no next one,
                // which is what makes them head and tail.
                nodes[i].PrevNode = i > 0 ? nodes[i - 1] : null;
                nodes[i].NextNode = i < 2 ? nodes[i + 1] : null;
            }

            Assert.True(nodes[0].isHeadNode() && !nodes[1].isHeadNode() && nodes[2].isTailNode());
            Assert.False(nodes[1].isSingleDog());
            Engine.Run(2);
            Assert.True(nodes[1].isInRoom);
            RunUntil(() => moved.Runs > 0);
            // Every node, not just the tail that ran the tasks, ends at x 30, compared after
            // rounding to whole units.
            Assert.All(nodes, n => Assert.Equal(30, n.transform.position.x, 0));
            Assert.True(nodes[0].TeleportSign);
            Engine.Run(2);
            // Two steps after the teleport, no node at x 30 counts as in the room or carries the
            // in-room sign.
            Assert.All(nodes, n => Assert.False(n.isInRoom || n.isInRoomSign));
        }

        [Fact]
        public void Ball_bosses_touch_each_other()
        {
            Start();
            var (motherTouched, childTouched) = (new AiTests.Mark(), new AiTests.Mark());
            var mother = Monster<MonsterActor>(-9, 5, new TouchChildBall(), motherTouched);
            var child = Monster<MonsterActor>(-7, 5, new TouchMotherBall(), childTouched);
            mother.GetComponent<BehaviorTree>().SetVariable("ChildBallList",
                new SharedGameObjectList { Value = new List<GameObject> { child.gameObject } });
            child.GetComponent<BehaviorTree>().SetVariable("MotherBall", (SharedGameObject)mother.gameObject);
            mother.GetComponent<Mover>().HasGravity = child.GetComponent<Mover>().HasGravity = false;
            // Trigger shapes let the two balls overlap without pushing each other, so only the
            // touch tasks react.
            mother.shape.isTrigger = child.shape.isTrigger = true;
            Engine.Run(5);
            // Two units apart, neither ball counts as touching for five steps.
            Assert.Equal((0, 0), (motherTouched.Runs, childTouched.Runs));
            // Moving the child to 0.8 units from the mother makes both touch tasks succeed in the
            // next step.
            child.transform.position = mother.transform.position + Vector3.right * 0.8f;
            Engine.Run(1);
            Assert.True(motherTouched.Runs > 0 && childTouched.Runs > 0);
        }
    }
}
