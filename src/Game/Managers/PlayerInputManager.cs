using System.Collections;
using NEON.Framework;
using UnityEngine;

namespace NEON.Game.Managers
{
    /// <summary>
    /// Gate of the player's gameplay input: input is allowed while this service is enabled. Menus
    /// are InputManager's.
    /// </summary>
    public class PlayerInputManager : Service
    {
        private Coroutine enableLater;

        public void DisablePlayerInput(bool disable)
        {
            enabled = !disable;
        }

        /// <summary>
        /// Disables input now and enables it again after the given seconds of game time.
        /// </summary>
        public void DisableFor(float seconds)
        {
            if (enableLater != null)
                StopCoroutine(enableLater);
            enableLater = StartCoroutine(EnableAfter(seconds));
            DisablePlayerInput(true);
        }

        private IEnumerator EnableAfter(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            enableLater = null;
            DisablePlayerInput(false);
        }
    }
}
