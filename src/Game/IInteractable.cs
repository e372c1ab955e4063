/*
 * Contract for objects an actor can interact with, exposing availability and interaction data.
 */
using UnityEngine;

namespace NEON.Game {
    public interface IInteractable {
        void Interact(Actor actor);
        InteractionData GetInteractionData();
        bool CanInteract();
        bool ManualInteraction();
    }
}
