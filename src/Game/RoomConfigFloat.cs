using System;

namespace NEON.Game
{
    /// <summary>
    /// Serializable map from a room config to its weight, used by RoomList for weighted selection.
    /// </summary>
    [Serializable]
    public class RoomConfigFloat : Dict<RoomConfig, float>
    {
    }
}
