/*
 * A serializable table holding a float value for each RoomMB.
 */
using System;
using UnityEngine;

namespace NEON.Game
{
    [Serializable]
    public class RoomMBFloat : Dict<RoomMB, float>
    {
    }
}
