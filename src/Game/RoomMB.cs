using System.Collections.Generic;
using System.Linq;
using NEON.Framework;
using NEON.Game.ScriptableAssets;
using UnityEngine;

namespace NEON.Game
{
    /// <summary>
    /// Runtime root of one room. Doors holds the room's Door children, keyed by the connector
    /// position its map tile lights for that door (e.g. (1,0) for a door on the right).
    /// </summary>
    public class RoomMB : MonoBehaviour
    {
        public RoomTypes RoomType;
        public Vector2Int Grid;
        public Dict<Vector2Int, Door> Doors = new Dict<Vector2Int, Door>();

        public BoxCollider2D RoomEdge;

        /// <summary>
        /// The room's monsters: those placed with it and those it spawned.
        /// </summary>
        public List<MonsterActor> mons = new List<MonsterActor>();
        public RoomEvents.EventRoomMB OnAllMonsterDead = new RoomEvents.EventRoomMB();
        public List<Sprite> RoomICons = new List<Sprite>();
        public bool showIconOnReveal;
        public bool NeedFlip;

        /// <summary>
        /// Shown by the boss bar when the player meets this room's monsters in a Boss room.
        /// </summary>
        public BossInfo BossInfo;

        /// <summary>
        /// The map icon of each kind of power-up lying in the room.
        /// </summary>
        public List<TypeSpriteEntry> PickupIcons = new List<TypeSpriteEntry>();

        public RoomExplorationState ExploreState { get; set; } = RoomExplorationState.Hidden;

        /// <summary>
        /// The monsters still alive; a dead one keeps counting in MonsterCount until it is gone.
        /// </summary>
        public int ActiveMonsterCount => LiveMonsters.Count();

        public int MonsterCount => Registered.Count;

        /// <summary>
        /// True from the encounter until the last monster dies.
        /// </summary>
        private bool fighting;

        private bool playerIn;

        private List<MonsterActor> Registered
        {
            get
            {
                mons.RemoveAll(m => !m);
                return mons;
            }
        }

        /// <summary>
        /// A dead monster's HitPoints is disabled.
        /// </summary>
        private IEnumerable<MonsterActor> LiveMonsters =>
            Registered.Where(m => !m.TryGetComponent(out HitPoints hp) || hp.enabled);

        private void OnEnable()
        {
            Global.GetService<EventHub>().OnPlayerEntersRoom += PlayerEnters;
        }

        private void OnDisable()
        {
            var hub = Global.GetService<EventHub>();
            if (hub)
                hub.OnPlayerEntersRoom -= PlayerEnters;
        }

        /// <summary>
        /// Each entry tells every room whether the player is now in it: a room without live
        /// monsters lets the player through.
        /// </summary>
        private void PlayerEnters(RoomMB room)
        {
            playerIn = room == this;
            if (playerIn && !fighting && ActiveMonsterCount == 0)
                OpenDoorWhenMonsterAllDead(this);
        }

        /// <summary>
        /// The player leaves through a door or the map's teleport: the room counts as explored
        /// before the exit is told, then it sleeps until the player is put in it again.
        /// </summary>
        public void PlayerLeaves()
        {
            ExploreState = RoomExplorationState.Explored;
            Global.GetService<EventHub>().OnPlayerExitsRoom?.Invoke(this);
            gameObject.SetActive(false);
        }

        /// <summary>
        /// The fight starts on the frame after the player finds live monsters here, and ends when
        /// the last of them dies.
        /// </summary>
        private void Update()
        {
            if (!fighting)
            {
                if (!playerIn || ActiveMonsterCount == 0)
                    return;
                fighting = true;
                var hub = Global.GetService<EventHub>();
                hub.OnEncounterEnemy?.Invoke();
                if (RoomType == RoomTypes.Boss)
                    hub.OnEncounterBoss?.Invoke(LiveMonsters.ToArray(), BossInfo);
                return;
            }

            if (ActiveMonsterCount > 0)
                return;
            fighting = false;
            OpenDoorWhenMonsterAllDead(this);
            OnAllMonsterDead.Invoke(this);
            Global.GetService<EventHub>().OnRoomCleared?.Invoke();
        }

        /// <summary>
        /// The rooms behind this room's connected doors, each once.
        /// </summary>
        public IEnumerable<RoomMB> GetJoiningRooms()
        {
            var joining = new List<RoomMB>();
            foreach (var door in Doors.Values)
            {
                if (!door || !door.joiningDoor)
                    continue;
                // Rooms may be inactive, so the search includes inactive parents.
                var rooms = door.joiningDoor.GetComponentsInParent<RoomMB>(true);
                if (rooms.Length > 0 && !joining.Contains(rooms[0]))
                    joining.Add(rooms[0]);
            }
            return joining;
        }

        /// <summary>
        /// The monster is created under the room at pos and counts as one of its monsters.
        /// </summary>
        public MonsterActor SpawnMonster(GameObject prefab, Vector3 pos, bool flag = false, bool ignoreLoot = false)
        {
            var monster = Instantiate(prefab, pos, Quaternion.identity, transform).GetComponent<MonsterActor>();
            monster.IgnorLoot = ignoreLoot;
            mons.Add(monster);
            return monster;
        }

        /// <summary>
        /// The live monster nearest to pos; with trackableOnly, only one that may be tracked.
        /// </summary>
        public MonsterActor GetNearestMonster(Vector3 pos, bool trackableOnly)
        {
            return LiveMonsters.Where(m => !trackableOnly || m.isTrackable)
                .OrderBy(m => (m.transform.position - pos).sqrMagnitude).FirstOrDefault();
        }

        /// <summary>
        /// A random live monster that may be tracked, null when there is none.
        /// </summary>
        public MonsterActor GetRandomMonster()
        {
            var trackable = LiveMonsters.Where(m => m.isTrackable).ToList();
            return trackable.Count == 0 ? null : trackable.RandomElement();
        }

        public void SlaughterMonsters()
        {
            foreach (var monster in LiveMonsters.ToList())
                monster.GetComponent<HitPoints>().ForceDie();
        }

        public void OpenDoorWhenMonsterAllDead(RoomMB room)
        {
            foreach (var door in room.Doors.Values)
                if (door)
                    door.Open = true;
        }

        /// <summary>
        /// RoomICons become the icons of the power-ups and of the unclaimed portal core in the
        /// room; revealIcons keeps them shown once the room is revealed.
        /// </summary>
        public void RefreshIconCache(bool revealIcons = false)
        {
            RoomICons.Clear();
            foreach (var pickup in GetComponentsInChildren<Pickup>())
            {
                foreach (var entry in PickupIcons)
                {
                    System.Type type = entry.type;
                    if (pickup.powerUp && type != null && type.IsInstanceOfType(pickup.powerUp))
                    {
                        RoomICons.Add(entry.sp);
                        break;
                    }
                }
            }

            foreach (var portal in GetComponentsInChildren<Portal>())
                if (portal.isHaveMana && portal.ManaCoreSprite)
                    RoomICons.Add(portal.ManaCoreSprite);
            if (revealIcons)
                showIconOnReveal = true;
        }
    }
}
