namespace NEON.Game
{
    /// <summary>
    /// Passage to joiningDoor in the next room; null when unconnected.
    /// </summary>
    public class Door : InteractableDoor
    {
        public Door joiningDoor;

        public override void Interact(Actor a)
        {
            throw new System.NotImplementedException("area I");
        }

        public override InteractionData GetInteractionData()
        {
            throw new System.NotImplementedException("area I");
        }

        public override bool CanInteract()
        {
            throw new System.NotImplementedException("area I");
        }
    }
}
