/*
 * Runs a generated three-room level through BattleMode to check room behaviour. It covers monster
 * deaths clearing a room and opening its doors, door travel, boss encounters, monster pickers, the
 * room icon cache, multi-cell room footprints, secret walls and the cheat actions. BootAndListen
 * starts from the boot scene and subscribes to the hub before the battle starts, so level
 * generation and the first encounter are captured. Every event is appended to one list, which the
 * tests compare in order. xUnit creates a fresh class instance per test, so the fields never carry
 * over between tests.
 */
using System.Collections.Generic;
using System.Linq;
using NEON.Framework;
using NEON.Game;
using NEON.Game.GameModes;
using NEON.Game.PowerUps;
using NEON.Game.ScriptableAssets;
using Rewired;
using UnityEngine;
using Xunit;
using Level = NEON.Game.Level.Level;

namespace NEON.Tests
{
    /// <summary>
    /// Jobs I1 and I6: rooms with their monsters, encounters and clearing, the doors between them,
    /// the level's finish event, and the cheat keys.
    /// </summary>
    public class RoomTests : GameTest
    {
        /// <summary>
        /// Event descriptions in arrival order, written by the hub handlers and by the spawn room's
        /// own UnityEvent.
        /// </summary>
        private readonly List<string> events = new List<string>();
        /// <summary>
        /// The level reported by the hub when generation finishes.
        /// </summary>
        private Level finished;


        private BattleMode BootAndListen()
        {
            Engine.Start("BootBattle");
            var hub = Global.GetService<EventHub>();
            // These handlers are attached before WaitForBattle, so the events raised during the
            // battle start are recorded too.
            hub.OnLevelFinishGeneration += level => finished = level;
            hub.OnEncounterEnemy += () => events.Add("encounter");
            hub.OnEncounterBoss += (monsters, info) => events.Add($"boss {monsters.Length} {info.Name}");
            hub.OnRoomCleared += () => events.Add("cleared");
            hub.OnPlayerExitsRoom += room => events.Add($"exits {room.name}");
            var mode = WaitForBattle();
            // The room's UnityEvent writes into the same list as the hub, so the order of the room
            // event and the hub's cleared event can be checked.
            SpawnRoom.OnAllMonsterDead.AddListener(room => events.Add($"all dead {room.name}"));
            return mode;
        }

        [Fact]
        public void The_last_monster_dying_clears_the_room_and_opens_its_doors()
        {
            BootAndListen();
            var spawn = SpawnRoom;
            // At battle start there are three rooms, one encounter for the spawn room, three live
            // monsters and every door closed.
            Assert.Same(Level.Instance, finished);
            Assert.Equal(3, finished.rooms.Count);
            Assert.Equal(new[] { "encounter" }, events);
            Assert.Equal(3, spawn.ActiveMonsterCount);
            Assert.DoesNotContain(spawn.Doors.Values, d => d.Open);

            // One death leaves two live monsters and raises no new event.
            spawn.mons[0].GetComponent<HitPoints>().ForceDie();
            Engine.Run(2);
            Assert.Equal(2, spawn.ActiveMonsterCount);
            Assert.Equal(new[] { "encounter" }, events);

            // After the rest are killed, MonsterCount still counts all three while
            // ActiveMonsterCount drops to 0. The room's all-dead event comes before the hub's
            // cleared event, every door opens and a next-level door appears.
            spawn.SlaughterMonsters();
            Engine.Run(1);
            Assert.Equal(0, spawn.ActiveMonsterCount);
            Assert.Equal(3, spawn.MonsterCount);
            Assert.Equal(new[] { "encounter", "all dead SpawnRoom", "cleared" }, events);
            Assert.True(spawn.Doors.Values.All(d => d.Open));
            Assert.True(spawn.GetComponentInChildren<NextLevelDoor>());
        }

        [Fact]
        public void Interact_on_an_open_door_takes_the_player_to_the_joining_door()
        {
            var player = BootAndListen().Player;
            var spawn = SpawnRoom;
            // The door at (0, -1). Pressing Interact on it while monsters remain leaves the player
            // in the spawn room.
            var door = spawn.Doors[new Vector2Int(0, -1)];
            player.transform.position = door.transform.position;
            Engine.Run(2);
            ReInput.PressAction("Interact");
            Engine.Run(1);
            Assert.Same(spawn, player.CurrentRoom);

            // Once the room is cleared, Interact moves the player onto the joining door in the
            // secret room and makes that room active. It also deactivates the spawn room, raises
            // the exit event and opens the joining door.
            spawn.SlaughterMonsters();
            Engine.Run(1);
            ReInput.PressAction("Interact");
            Engine.Run(1);
            var secret = Room("SecretRoom");
            Assert.Same(secret, player.CurrentRoom);
            Assert.Equal(RoomExplorationState.Active, secret.ExploreState);
            Assert.Equal(door.joiningDoor.transform.position, player.transform.position);
            Assert.Contains("exits SpawnRoom", events);
            Assert.False(spawn.gameObject.activeSelf);
            Assert.True(door.joiningDoor.Open);
        }

        [Fact]
        public void A_boss_room_names_its_live_monsters_and_their_boss_info_when_entered()
        {
            var mode = BootAndListen();
            var linker = Room("LinkerRoom");
            // The linker room is turned into a boss room at run time. The monster spawned into it
            // becomes a child of the room and is flagged to drop no loot.
            linker.RoomType = RoomTypes.Boss;
            linker.BossInfo = ScriptableObject.CreateInstance<BossInfo>();
            linker.BossInfo.Name = "King";
            var prefab = SpawnRoom.mons[0].gameObject;
            var boss = linker.SpawnMonster(prefab, linker.transform.position + Vector3.up, true, true);
            Assert.Same(linker.transform, boss.transform.parent);
            Assert.True(boss.IgnorLoot);

            // Placing the player at the linker room's door raises another encounter, then a boss
            // event naming two live monsters and the boss name. The door stays closed.
            mode.PutPlayerActorToLastDoor(linker, linker.Doors.Values.First());
            Engine.Run(1);
            Assert.Equal(new[] { "encounter", "encounter", "boss 2 King" }, events);
            Assert.False(linker.Doors.Values.First().Open);
        }

        [Fact]
        public void Pickers_choose_among_the_live_trackable_monsters()
        {
            BootAndListen();
            var spawn = SpawnRoom;
            // The third monster is killed, leaving near and far six units apart.
            spawn.mons[2].GetComponent<HitPoints>().ForceDie();
            var (near, far) = (spawn.mons[0], spawn.mons[1]);
            far.transform.position = near.transform.position + Vector3.right * 6;
            Assert.Same(near, spawn.GetNearestMonster(near.transform.position, true));

            // With near untrackable, the trackable-only search returns far, the unrestricted
            // search still returns near, and the random pick can only be far.
            near.isTrackable = false;
            Assert.Same(far, spawn.GetNearestMonster(near.transform.position, true));
            Assert.Same(near, spawn.GetNearestMonster(near.transform.position, false));
            Assert.Same(far, spawn.GetRandomMonster());

            // With no live trackable monster left, both pickers return null.
            far.GetComponent<HitPoints>().ForceDie();
            Assert.Null(spawn.GetRandomMonster());
            Assert.Null(spawn.GetNearestMonster(near.transform.position, true));
        }

        [Fact]
        public void The_icon_cache_shows_the_power_ups_and_the_unclaimed_portal_core_in_the_room()
        {
            BootAndListen();
            var spawn = SpawnRoom;
            // The room's existing portal is emptied, so only the added pickup and portal
            // contribute icons.
            spawn.GetComponentInChildren<Portal>().isHaveMana = false;
            var boostIcon = new Sprite();
            // Maps the StatBoost power-up type to the icon shown for it.
            spawn.PickupIcons.Add(new TypeSpriteEntry { type = typeof(StatBoost), sp = boostIcon });
            var pickup = new GameObject("Pickup", typeof(BoxCollider2D)).AddComponent<Pickup>();
            pickup.transform.SetParent(spawn.transform);
            pickup.powerUp = ScriptableObject.CreateInstance<StatBoost>();
            var portal = new GameObject("Portal", typeof(BoxCollider2D), typeof(Animator)).AddComponent<Portal>();
            portal.transform.SetParent(spawn.transform);
            portal.ManaCoreSprite = new Sprite();

            // Passing true also sets showIconOnReveal. The cache holds the boost icon and the new
            // portal's core sprite, in that order.
            spawn.RefreshIconCache(true);
            Assert.Equal(new[] { boostIcon, portal.ManaCoreSprite }, spawn.RoomICons);
            Assert.True(spawn.showIconOnReveal);

            // Once its portal is emptied, the portal's core icon drops out on the next refresh.
            portal.isHaveMana = false;
            spawn.RefreshIconCache();
            Assert.Equal(new[] { boostIcon }, spawn.RoomICons);
        }

        [Fact]
        public void A_Normal2x1_room_takes_its_cell_and_the_one_above()
        {
            // A Normal2x1 at (2, 3) also covers (2, 4), while a Normal1x1 at the same place covers
            // only its own cell.
            var tall = new Room(RoomTypes.Normal2x1, new Vector2Int(2, 3), 0);
            Assert.True(tall.isAt(new Vector2Int(2, 4)));
            var small = new Room(RoomTypes.Normal1x1, new Vector2Int(2, 3), 0);
            Assert.Equal(new[] { new Vector2Int(2, 3) }, small.GridLocation);
        }

        [Fact]
        public void Only_a_wall_hiding_a_secret_passage_is_blown_away()
        {
            BootAndListen();
            var secret = new GameObject("SecretWall").AddComponent<DoorObj>();
            secret.State = DoorStates.Secret;
            var locked = new GameObject("LockedWall").AddComponent<DoorObj>();
            locked.State = DoorStates.Locked;
            // Only the secret wall is destroyed; the frame lets the deferred Destroy land before
            // both objects are checked.
            secret.DestroyIfSecretPassage();
            locked.DestroyIfSecretPassage();
            Engine.Run(1);
            Assert.False(secret);
            Assert.True(locked);
        }

        [Fact]
        public void Cheat_kills_the_monsters_and_opens_the_doors_and_Cheat2_toggles_invulnerability()
        {
            var player = BootAndListen().Player;
            var spawn = SpawnRoom;
            // Cheat kills every monster in the room, which opens the doors and raises cleared.
            ReInput.PressAction("Cheat");
            Engine.Run(2);
            Assert.Equal(0, spawn.ActiveMonsterCount);
            Assert.True(spawn.Doors.Values.All(d => d.Open));
            Assert.Contains("cleared", events);

            var hearts = player.GetComponent<Hearts>();
            Assert.False(hearts.UnKillable);
            // Each press of Cheat2 flips UnKillable.
            ReInput.PressAction("Cheat2");
            Engine.Run(1);
            Assert.True(hearts.UnKillable);
            ReInput.PressAction("Cheat2");
            Engine.Run(1);
            Assert.False(hearts.UnKillable);
        }
    }
}
