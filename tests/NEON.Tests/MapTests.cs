/*
 * Boots to a landed player and walks through the level's three rooms to check the minimap, the
 * full map opened at the portal, and a room widget. Tiles are found with includeInactive, so
 * hidden tiles still count. Fights matter: the minimap is hidden while a room holds monsters, and
 * the portal opens the map only after the room is cleared.
 */
using System.Collections.Generic;
using System.Linq;
using NEON.Framework;
using NEON.Game;
using NEON.Game.Managers;
using NEON.UI;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace NEON.Tests
{
    /// <summary>
    /// Jobs J6, J7 and J9: the minimap and the full map, the room widgets and menus, the portal.
    /// </summary>
    public class MapTests : GameTest
    {
        /// <summary>
        /// A room widget that counts its door redraws.
        /// </summary>
        private class Tile : RoomDisplay
        {
            /// <summary>
            /// Counts RefreshDoors calls in place of drawing doors.
            /// </summary>
            public int Doors;

            public override void RefreshDoors() => Doors++;
        }

        private PlayerActor player;

        private void Start()
        {
            player = BootLanded();
        }

        private static MapRoom[] Tiles(Component map) => map.GetComponentsInChildren<MapRoom>(true);


        [Fact]
        public void The_minimap_has_a_tile_per_room_marks_the_players_room_and_hides_in_a_fight()
        {
            Start();
            var manager = MapManager.Instance;
            // At start the spawn room is Active, its neighbour the linker is Revealed, and the
            // secret room is Hidden. The minimap stays hidden during the opening fight.
            Assert.True(manager.constructed);
            var tiles = Tiles(manager.MiniMap);
            Assert.Equal(3, tiles.Length);
            Assert.Equal(RoomExplorationState.Active, tiles.Single(t => t.roomReference.name == "SpawnRoom").ExplorationState);
            Assert.Equal(RoomExplorationState.Revealed, tiles.Single(t => t.roomReference.name == "LinkerRoom").ExplorationState);
            Assert.Equal(RoomExplorationState.Hidden, tiles.Single(t => t.roomReference.name == "SecretRoom").ExplorationState);
            Assert.False(manager.MiniMap.gameObject.activeSelf);

            // Clearing the room shows the minimap. Using the right door moves the player, so
            // SpawnRoom turns Explored and LinkerRoom Active.
            SpawnRoom.SlaughterMonsters();
            Engine.Run(1);
            Assert.True(manager.MiniMap.gameObject.activeSelf);
            var door = SpawnRoom.Doors[Vector2Int.right];
            player.transform.position = door.transform.position;
            Engine.Run(2);
            ReInput.PressAction("Interact");
            Engine.Run(1);
            Assert.Equal(RoomExplorationState.Explored, tiles.Single(t => t.roomReference.name == "SpawnRoom").ExplorationState);
            Assert.Equal(RoomExplorationState.Active, tiles.Single(t => t.roomReference.name == "LinkerRoom").ExplorationState);

            // The minimap hides again in the linker until its monsters die.
            RunUntil(() => !manager.MiniMap.gameObject.activeSelf);
            Room("LinkerRoom").SlaughterMonsters();
            Engine.Run(60);
            // Content is shifted by minus the room's grid position times a 44 by 46 cell, which
            // centres the current room: a grid of (1, 0) gives (-44, 0).
            Assert.Equal(-(Vector2)Room("LinkerRoom").Grid * new Vector2(44, 46), ((RectTransform)manager.MiniMap.transform.Find("Content")).anchoredPosition);
            // Going back through the joining door leaves LinkerRoom Explored.
            door.joiningDoor.Interact(player);
            Engine.Run(1);
            Assert.Equal(RoomExplorationState.Explored, tiles.Single(t => t.roomReference.name == "LinkerRoom").ExplorationState);
        }

        [Fact]
        public void The_portal_gives_its_core_and_opens_the_full_map_which_Back_closes_and_teleports_from()
        {
            Start();
            var hub = Global.GetService<EventHub>();
            var fullMap = MapManager.Instance.FullMap;
            var portal = Object.FindObjectOfType<Portal>();
            player.transform.position = portal.transform.position;
            Engine.Run(2);
            // Standing at the portal gives one mana and hides its core. Interact does not open the
            // map while monsters remain.
            Assert.Equal(1, Global.PlayerState.attrs.i("CurrentMana"));
            Assert.False(portal.CoreMana.activeSelf);
            ReInput.PressAction("Interact");
            Engine.Run(1);
            Assert.False(fullMap.gameObject.activeSelf);

            SpawnRoom.SlaughterMonsters();
            Engine.Run(2);
            ReInput.PressAction("Interact");
            Engine.Run(1);
            var input = Global.GetService<InputManager>();
            // After clearing, Interact pushes the full map as the current UI menu, showing all
            // three tiles. Back closes it and returns input to Character mode.
            Assert.Same(fullMap, input.CurrentUiMenu);
            Assert.Equal(3, Tiles(fullMap).Length);
            Engine.Run(20);
            ReInput.PressAction("Back");
            Engine.Run(1);
            Assert.False(fullMap.gameObject.activeSelf);
            Assert.Equal(InputModes.Character, input.InputMode);

            var exits = new List<RoomMB>();
            hub.OnPlayerExitsRoom += exits.Add;
            var linker = Room("LinkerRoom");
            // The linker's portal is taken out of its room, so choosing that room and confirming
            // leaves the player where it was. Once it is parented again, the same Confirm
            // teleports the player to it.
            var there = linker.GetComponentInChildren<Portal>(true).transform;
            there.SetParent(null);
            hub.OnToggleMap(true);
            Engine.Run(20);
            ReInput.PressAction("HorizontalNav");
            Engine.Run(1);
            ReInput.PressAction("Confirm");
            Engine.Run(1);
            Assert.Same(SpawnRoom, player.CurrentRoom);

            there.SetParent(linker.transform);
            ReInput.PressAction("Confirm");
            Engine.Run(1);
            Assert.Same(linker, player.CurrentRoom);
            Assert.Equal(there.position.x, player.transform.position.x);
            // The move raises one exit event for the spawn room, deactivates that room and clears
            // the menu stack.
            Assert.Equal(new[] { SpawnRoom }, exits);
            Assert.False(SpawnRoom.gameObject.activeSelf);
            Assert.Null(input.CurrentUiMenu);
        }

        [Fact]
        public void A_room_widget_shows_the_image_of_its_rooms_state()
        {
            Start();
            var go = new GameObject("Widget", typeof(Image));
            var tile = go.AddComponent<Tile>();
            (tile.ActiveImage, tile.InactiveImage) = (new GameObject("On", typeof(Image)).GetComponent<Image>(), new GameObject("Off", typeof(Image)).GetComponent<Image>());
            tile.roomBehavior = Room("SpawnRoom");
            // SpawnRoom, the player's room, shows the active image, and the linker shows the
            // inactive one at alpha 0.15. Each room assignment redraws the doors once, so two
            // assignments give 2.
            Assert.True(tile.ActiveImage.gameObject.activeSelf && !tile.InactiveImage.gameObject.activeSelf);
            var linker = Room("SpawnRoom").GetJoiningRooms().First(r => r.RoomType == RoomTypes.Linker);
            tile.roomBehavior = linker;
            Assert.True(!tile.ActiveImage.gameObject.activeSelf && tile.InactiveImage.gameObject.activeSelf);
            Assert.Equal(0.15f, tile.InactiveImage.color.a, 3);
            Assert.Equal(2, tile.Doors);
        }
    }
}
