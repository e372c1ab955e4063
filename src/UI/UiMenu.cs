/*
 * Base for menus that respond to Back, Confirm and the navigation axes only while the InputManager
 * reports them as the current UI menu. OnEnable registers Back and Confirm delegates on player 0
 * and records the time, so presses within the next 0.3 s are ignored. Update turns the 2D
 * navigation axis into start, held and end calls for subclasses. OnDisable unregisters the
 * delegates and pops a menu from the InputManager.
 */
using System.Collections;
using NEON.Framework;
using NEON.Game.Managers;
using Rewired;
using UnityEngine;

namespace NEON.UI
{
    public abstract class UiMenu : MonoBehaviour
    {
        protected InputManager InputManager;

        private bool axisWasActive;
        protected float timer;

        protected virtual IEnumerator Start()
        {
            while (Global.Instance == null) yield return null;
            InputManager = Global.GetService<InputManager>();
        }

        protected virtual void OnEnable()
        {
            try
            {
                var p = ReInput.players.GetPlayer(0);
                p.AddInputEventDelegate(HandleCancelConfirm, UpdateLoopType.Update,
                    InputActionEventType.ButtonJustSinglePressed, "Back");
                p.AddInputEventDelegate(HandleCancelConfirm, UpdateLoopType.Update,
                    InputActionEventType.ButtonJustSinglePressed, "Confirm");
            }
            catch (System.NullReferenceException)
            {
                // A NullReferenceException during registration is caught, and OnEnable is run
                // again once the global instance exists.
                StartCoroutine(tryFixOnEnable());
            }

            // The timestamp uses time since level load, which is what HandleCancelConfirm compares
            // against.
            this.timer = Time.timeSinceLevelLoad;
        }

        private IEnumerator tryFixOnEnable()
        {
            while (Global.Instance == null) yield return null;
            OnEnable();
        }


        protected virtual void OnDisable()
        {
            ReInput.players.GetPlayer(0).RemoveInputEventDelegate(HandleCancelConfirm);
            InputManager.PopUiMenu(false);
        }

        public void HandleCancelConfirm(InputActionEventData indata)
        {
            // Example: enabled at 10.0 s, a Confirm at 10.2 s is dropped and one at 10.4 s goes
            // through.
            if (Time.timeSinceLevelLoad - this.timer < .3f) return;
            if (InputManager.CurrentUiMenu == this)
                switch (indata.actionName)
                {
                    case "Back":
                        OnCancel();
                        break;
                    case "Confirm":
                        OnConfirm();
                        break;
                    default:
                        break;
                }
        }

        public abstract void OnCancel();
        public abstract void OnConfirm();

        protected virtual void Update()
        {
            if (InputManager == null || InputManager.CurrentUiMenu != this) return;

            var currentAxis = ReInput.players.GetPlayer(0).GetAxis2D("HorizontalNav", "VerticalNav");

            // Since 0.01 is a squared magnitude, the dead zone is a stick length of 0.1.
            if (currentAxis.sqrMagnitude > 0.01f)
            {
                if (axisWasActive)
                {
                    OnNavigationHeld(currentAxis);
                }
                else
                {
                    // On the first active frame both start and held fire, so held runs on every
                    // frame the stick is off-centre.
                    OnNavigationStart(currentAxis);
                    OnNavigationHeld(currentAxis);
                }
                axisWasActive = true;
            }
            else
            {
                if (axisWasActive)
                {
                    // End fires once, on the frame the axis returns inside the dead zone.
                    OnNavigationEnd();
                    axisWasActive = false;
                }
            }

        }

        public virtual void OnNavigationEnd()
        {

        }
        public virtual void OnNavigationHeld(Vector2 dir)
        {

        }
        public virtual void OnNavigationStart(Vector2 dir)
        {

        }

    }
}
