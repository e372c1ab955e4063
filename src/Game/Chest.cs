using UnityEngine;

namespace NEON.Game
{
    public class Chest : MonoBehaviour, IInteractable
    {
        public void Interact(Actor actor)
        {
            throw new System.NotImplementedException("area H");
        }

        public InteractionData GetInteractionData()
        {
            throw new System.NotImplementedException("area H");
        }

        public bool CanInteract()
        {
            throw new System.NotImplementedException("area H");
        }

        public bool ManualInteraction()
        {
            throw new System.NotImplementedException("area H");
        }
    }
}
