using UnityEngine;

namespace NEON.Game
{
    public abstract class FixedInteractable : MonoBehaviour
    {
        protected abstract void OnPlayerTouchesThis(PlayerActor pa);

        protected abstract void OnPlayerStayInThis(PlayerActor pa);

        protected abstract void OnPlayerExitThis(PlayerActor pa);
    }
}
