using System;
using NEON.Game;
using UnityEngine;
using Room = NEON.Game.Room;

namespace NEON.UI
{
    /// <summary>
    /// The full-screen map, opened as a menu. In teleport mode a revealed room can be picked to
    /// travel to.
    /// </summary>
    public class FullMapView : UiMenu
    {
        public bool teleportMode;
        public RoomMB CurRoom;

        public void ClearExistingContent()
        {
            throw new NotImplementedException("area J");
        }

        public void ConstructRoom(Room room)
        {
            throw new NotImplementedException("area J");
        }

        public void RefreshRoom(RoomMB room, int secStateNum = 0)
        {
            throw new NotImplementedException("area J");
        }

        public void CenterOn(RoomMB room)
        {
            throw new NotImplementedException("area J");
        }

        public void PlayerInMoveEventHandler(RoomMB room, RoomMB prevActiveRoom)
        {
            throw new NotImplementedException("area J");
        }

        public void PlayerOutMoveEventHandler(RoomMB room)
        {
            throw new NotImplementedException("area J");
        }

        public override void OnCancel()
        {
            throw new NotImplementedException("area J");
        }

        public override void OnConfirm()
        {
            throw new NotImplementedException("area J");
        }
    }
}
