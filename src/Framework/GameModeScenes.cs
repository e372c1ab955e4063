using System;

namespace NEON.Framework
{
    /// <summary>
    /// One row of Global's game-mode table: the scene that holds a game mode.
    /// </summary>
    [Serializable]
    public class GameModeScenes
    {
        public TypeReferences.ClassTypeReference GameMode;
        public string sceneName;
    }
}
