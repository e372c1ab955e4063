/*
 * Tests of placement driven by level data: seeded random prefab nodes, a prefab node and the
 * room's monster node, weighted room lists, and the level config's room counts. The constructor
 * makes eight prop prefabs that each test can use. PlaceRandomProps adds six RandomPrefab nodes to
 * a room, runs twice and returns the names of children that were not there before, so nodes
 * replacing themselves with chosen props show up as six prop names and no node name.
 */
using System.Collections.Generic;
using System.Linq;
using NEON.Framework;
using NEON.Game;
using NEON.Game.Managers;
using UnityEngine;
using Xunit;

namespace NEON.Tests
{
    /// <summary>
    /// Job I4: prefab and monster nodes, the seeded random prefab, room prefab lists and the
    /// level config's counts.
    /// </summary>
    public class PlacementTests : GameTest
    {
        private readonly GameObject[] Props;

        public PlacementTests()
        {
            Props = Enumerable.Range(0, 8).Select(i => Engine.CreatePrefab($"Prop{i}")).ToArray();
        }

        private List<string> PlaceRandomProps(Transform room)
        {
            // Children are snapshotted first so only the new ones are reported.
            var before = room.Cast<Transform>().ToList();
            for (var i = 0; i < 6; i++)
            {
                var node = new GameObject("RandomProp");
                node.transform.SetParent(room);
                node.AddComponent<RandomPrefab>().prefabs = Props;
            }

            Engine.Run(2);
            return room.Cast<Transform>().Except(before).Select(t => t.name).ToList();
        }

        [Fact]
        public void The_same_seed_places_the_same_random_prefabs()
        {
            Boot();
            var room = SpawnRoom.transform;
            // Reseeding with the same string before each batch must give the same six names in the
            // same order, and more than one distinct name shows the choice varies.
            Global.Gamestate.GenerateRandomSeed("abc");
            var first = PlaceRandomProps(room);
            Global.Gamestate.GenerateRandomSeed("abc");
            var again = PlaceRandomProps(room);
            Assert.Equal(6, first.Count);
            Assert.DoesNotContain("RandomProp", first);
            Assert.Equal(first, again);
            Assert.True(first.Distinct().Count() > 1);
        }

        [Fact]
        public void A_prefab_node_places_its_prefab_beside_itself_and_a_monster_node_spawns_into_the_room()
        {
            Boot();
            var room = SpawnRoom;
            var node = new GameObject("Node");
            // The node stays inactive while PrefabConfig is added, so the prefab is placed when it
            // activates, at the node's position.
            node.SetActive(false);
            node.transform.SetParent(room.transform);
            node.transform.position = new Vector3(2, 3, 0);
            node.AddComponent<PrefabConfig>().m_Prefab = Props[0];
            node.SetActive(true);
            var placed = room.transform.Find("Prop0(Clone)");
            Assert.Equal(new Vector3(2, 3, 0), placed.position);

            var monsterNode = room.transform.Find("MonsterNode");
            // The test takes mons[1] as the monster spawned by MonsterNode: parented to the room
            // and at the node's x.
            var spawned = room.mons[1];
            Assert.Equal("Monster(Clone)", spawned.name);
            Assert.Same(room.transform, spawned.transform.parent);
            Assert.Equal(monsterNode.position.x, spawned.transform.position.x);
        }

        [Fact]
        public void Room_lists_pick_by_weight_or_clamped_index_and_report_the_first_bad_entry()
        {
            var entry = ScriptableObject.CreateInstance<RoomConfigEntry>();
            entry.prefabs.Add(Props[0], 0);
            entry.prefabs.Add(Props[1], 1);
            // A weight 0 entry is never drawn by weight, so 20 draws all give Props[1], while an
            // explicit index 0 still returns Props[0].
            Assert.True(Enumerable.Range(0, 20).All(_ => entry.GetPrefab() == Props[1]));
            Assert.Same(Props[0], entry.GetPrefab(0));
            Assert.True(entry.isValid(null));

            var list = ScriptableObject.CreateInstance<RoomList>();
            list.Rooms.Add(entry, 1);
            // An out-of-range index of 5 still yields a prefab, Props[1], instead of failing.
            Assert.Same(Props[1], list.GetSpecialPrefab(5));
            Assert.Same(Props[1], list.GetPrefab());

            var empty = ScriptableObject.CreateInstance<RoomConfigEntry>();
            list.Rooms.Add(empty, 1);
            var errors = new List<string>();
            // An entry with no prefabs makes the list invalid with a single error message that
            // starts with RoomList.
            Assert.False(list.isValid(errors));
            Assert.Single(errors);
            Assert.StartsWith("RoomList", errors[0]);

            var zero = ScriptableObject.CreateInstance<RoomConfigEntry>();
            zero.prefabs.Add(Props[0], 0);
            // When every weight is 0, weighted picking returns null.
            Assert.Null(zero.GetPrefab());
        }

        [Fact]
        public void Level_config_counts_are_raised_once_by_less_than_their_deviation()
        {
            var config = ScriptableObject.CreateInstance<LevelConfig>();
            // Across 30 fresh copies the counts must come out as exactly 4, 5 and 6, and a second
            // call on one copy returns the value already stored in NormalRoomInNeed, so the raise
            // is drawn once per copy.
            config.NormalRoomInNeedDeviation = 3;
            var counts = new HashSet<int>();
            for (var i = 0; i < 30; i++)
            {
                // Each round works on a new copy so the raise is drawn again from the unchanged
                // config.
                var fresh = Object.Instantiate(config);
                counts.Add(fresh.GetNormalRoomInNeed());
                Assert.Equal(fresh.GetNormalRoomInNeed(), fresh.NormalRoomInNeed);
                Assert.Equal(5, fresh.GetSpecialRoomInNeed());
                Assert.Equal(99, fresh.GetMaxSingleNormalRoom());
            }

            Assert.Equal(new[] { 4, 5, 6 }, counts.OrderBy(c => c));
        }
    }
}
