using NEON.Game.GameModes;

namespace NEON.Game
{
    /// <summary>
    /// Passage to joiningDoor in the next room; null when unconnected.
    /// </summary>
    public class Door : InteractableDoor
    {
        public Door joiningDoor;

        /// <summary>
        /// The player leaves this room and stands at the joining door in the next one.
        /// </summary>
        public override void Interact(Actor a)
        {
            var nextRoom = joiningDoor.GetComponentsInParent<RoomMB>(true)[0];
            GetComponentInParent<RoomMB>().PlayerLeaves();
            BattleMode.Instance.PutPlayerActorToLastDoor(nextRoom, joiningDoor);
            joiningDoor.OnPlayerTeleportedHere(a as PlayerActor);
        }

        public override InteractionData GetInteractionData()
        {
            return new InteractionData { prompt = "", Offset = promptOffset };
        }

        public override bool CanInteract()
        {
            return Open && joiningDoor;
        }
    }
}
