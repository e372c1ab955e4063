namespace NEON.Game
{
    public class GodActor : Actor, IInteractable
    {
        public bool isPlayerInRange;
        public bool interacting;

        public void Interact(Actor actor)
        {
            throw new System.NotImplementedException("area B");
        }

        public InteractionData GetInteractionData()
        {
            throw new System.NotImplementedException("area B");
        }

        public bool CanInteract()
        {
            throw new System.NotImplementedException("area B");
        }

        public bool ManualInteraction()
        {
            throw new System.NotImplementedException("area B");
        }
    }
}
