using UnityEngine;

namespace NEON.Framework.GamePlay
{
    /// <summary>
    /// Code run on an element's container when its heat passes MaxHeat.
    /// </summary>
    public abstract class GameplayExecution
    {
        public abstract void Execute(Component container, GameplayEffect effect);
    }
}
