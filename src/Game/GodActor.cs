using NEON.Framework;
using UnityEngine;

namespace NEON.Game
{
    /// <summary>
    /// A talking character. Its trigger collider is its range: when the player comes in, it raises
    /// NEONPlayerState.OnGodSeesPlayer, and the HUD shows its speech bubble until the player leaves
    /// or talks to it.
    /// </summary>
    public class GodActor : Actor, IInteractable
    {
        public bool isPlayerInRange;
        public bool interacting;

        public string Speech = "";
        public Vector2 SpeechOffset = new Vector2(0, 2);

        private InteractionData speech;

        public void Interact(Actor actor)
        {
            interacting = true;
        }

        public InteractionData GetInteractionData()
        {
            if (speech == null || speech.prompt != Speech)
            {
                speech = new InteractionData { prompt = Speech, isDialogue = true, Offset = SpeechOffset };
            }

            return speech;
        }

        public bool CanInteract()
        {
            return !interacting;
        }

        public bool ManualInteraction()
        {
            return true;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (isPlayerInRange || !FixedInteractable.PlayerOf(other))
            {
                return;
            }

            isPlayerInRange = true;
            Global.GetPlayerState<NEONPlayerState>().OnGodSeesPlayer?.Invoke(this);
        }

        /// <summary>
        /// Leaving the range also ends the talk, so the bubble comes back on the next visit.
        /// </summary>
        private void OnTriggerExit2D(Collider2D other)
        {
            if (FixedInteractable.PlayerOf(other))
            {
                isPlayerInRange = false;
                interacting = false;
            }
        }
    }
}
