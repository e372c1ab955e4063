/*
 * Shows and cycles the bomb selection panel. The first SwitchItem press, or a call through the
 * event hub's OpenBombSelect, opens the panel; later presses advance the gun to its next bomb tag.
 * The panel hides after a second with no press. Start waits for a game mode, registers the input
 * delegate, caches the battle player's gun and the event hub, and hands the same handler to the
 * hub. Each open or change reports the gun's current bomb through OnSelectBomb, so indicators can
 * follow it.
 */
using System;
using System.Collections;
using FMODUnity;
using NEON.Game;
using NEON.Game.GameModes;
using NEON.Game.Managers;
using NEON.Framework;
using Rewired;
using UnityEngine;

namespace NEON.UI
{
    public class BombSelector : MonoBehaviour
    {
        [EventRef] public string showSound;
        [EventRef] public string selectSound;

        private const string show = "show";
        private const string hide = "hide";
        public Animator Alcohol;
        private EventHub eventhub;
        public Animator Fire;
        private Gun gunRef;

        public Animator Ice;
        private float lastActive;
        private bool panelOpen;

        public Animator Thunder;
        public Animator Default;
        private Action<InputActionEventData> onSwitchItem;

        // Use this for initialization
        private IEnumerator Start()
        {
            while (Global.GameMode == null) yield return null;

            // The lambda is stored in onSwitchItem so that OnDestroy can remove this exact
            // delegate instance.
            ReInput.players.GetPlayer(0).AddInputEventDelegate(onSwitchItem = i => { HandleSelectButton(); }, UpdateLoopType.Update,
                InputActionEventType.ButtonJustPressed, "SwitchItem");
            gunRef = ((BattleMode) Global.GameMode).Player.Gun;
            eventhub = Global.GetService<EventHub>();
            eventhub.OpenBombSelect = HandleSelectButton;
            yield break;
        }

        /// <summary>
        /// The input player outlives this panel, so the SwitchItem delegate leaves with it.
        /// </summary>
        private void OnDestroy()
        {
            ReInput.players.GetPlayer(0).RemoveInputEventDelegate(onSwitchItem);
        }

        private void HandleSelectButton()
        {
            // Only animators on active objects are played, so disabled bomb icons are left as they
            // are.
            void PlayShow(Animator anim)
            {
                if (anim.gameObject.activeSelf)
                    anim.Play(show);
            }
            
            // Presses are ignored while the player input manager is disabled, so the panel neither
            // opens nor cycles then.
            if (!Global.GetService<PlayerInputManager>().enabled) return;
            if (!panelOpen)
            {
                panelOpen = true;
                gunRef.GetSelectedBombTag();
                eventhub.OnSelectBomb(gunRef.CurrentBomb);
                PlayShow(Fire);
                PlayShow(Ice);
                PlayShow(Thunder);
                PlayShow(Alcohol);
                PlayShow(Default);
                // Only one closing coroutine runs per opening, because panelOpen stays true until
                // that coroutine sets it back to false.
                StartCoroutine(closeWhenInactive());
                RuntimeManager.PlayOneShot(showSound);
            }
            else
            {
                RuntimeManager.PlayOneShot(selectSound);
                gunRef.SelectNextBombTag();
                eventhub.OnSelectBomb(gunRef.CurrentBomb);
            }

            // Each press resets the inactivity clock read by closeWhenInactive; fixedTime is
            // scaled game time, so the one-second window stretches or stops with the time scale.
            lastActive = Time.fixedTime;
        }

        private IEnumerator closeWhenInactive()
        {
            // After skipping one frame, it waits until one second of fixedTime has passed since
            // the last press; for example, presses at 4.2 and 4.9 close the panel at 5.9.
            yield return null;
            while (Time.fixedTime - lastActive < 1f)
                yield return null;
            PlayHide(Fire);
            PlayHide(Ice);
            PlayHide(Thunder);
            PlayHide(Alcohol);
            PlayHide(Default);
            panelOpen = false;
        }

        /// <summary>
        /// Counterpart of PlayShow for the hide state, and also skips animators on inactive
        /// objects.
        /// </summary>
        internal static void PlayHide(Animator anim)
        {
            if (anim.gameObject.activeSelf)
                anim.Play(hide);
        }
    }
}
