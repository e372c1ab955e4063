/*
 * Gameplay execution that opens the Chest on the container's object for the current player; the
 * active game mode must be a BattleMode for the cast to succeed.
 */
using NEON.Framework;
using NEON.Framework.GamePlay;
using NEON.Game.GameModes;
using NEON.Game.PowerUps;

namespace NEON.Game.Elements
{
    public class OpenChest : GameplayExecution
    {
        public override void Execute(UnityEngine.Component container, GameplayEffect effect)
        {
            BattleMode mode = (BattleMode)Global.GameMode;
           container.GetComponent<Chest>().Interact(mode.Player);

        }
    }
}
