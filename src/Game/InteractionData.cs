/*
 * Carries what an interactable offers: prompt text, dialogue flag, offset and button flag.
 */
using I2.Loc;
using UnityEngine;

namespace NEON.Game
{
    public class InteractionData
    {
        public string prompt;
        public bool isDialogue;
        public Vector2 Offset;
        public bool showButton = true;

        public InteractionData()
        {
        }

        public InteractionData(LocalizedString prompt)
        {
            // I2's implicit conversion turns the LocalizedString into text.
            this.prompt = prompt;
        }
    }
}
