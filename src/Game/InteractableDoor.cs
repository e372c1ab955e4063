/*
 * Base for doors the player can interact with. Subclasses supply the interaction logic. On enable,
 * the door caches its Animator and trigger, applies StartOpen and moves onto the "PhysicsProps"
 * layer. Open state lives in the Animator's "_isOpen" bool, and unlocking fires the "_unlock"
 * trigger with OnDoorOpen.
 */
using UnityEngine;
using Cinemachine;
using NEON.Framework;
using NEON.Game.Managers;
using FMODUnity;
using UnityEngine.Events;

namespace NEON.Game
{
    public abstract class InteractableDoor : MonoBehaviour, IInteractable
    {
        public Vector2 promptOffset = new Vector2(0, 2.5f);
        public UnityEvent OnDoorOpen = new UnityEvent();
        public UnityEvent OnPlayerTeleported = new UnityEvent();
        public bool NeedKey;

        private Animator _anim;

        public bool Gated = false;

        public bool StartOpen = false;

        // Subclasses will provide implementation details
        public abstract void Interact(Actor a);
        public abstract InteractionData GetInteractionData();
        public abstract bool CanInteract();
        /// <summary>
        /// Lazy lookup, so subclasses can use it before OnEnable has cached _anim.
        /// </summary>
        protected Animator anim
        {
            get
            {
                if (_anim == null)
                {
                    _anim = GetComponent<Animator>();
                }
                return _anim;
            }
        }
        protected Collider2D trigger;

        /// <summary>
        /// Enabling or disabling the trigger collider turns door interaction on or off.
        /// </summary>
        public bool DoorInteraction { get => trigger.enabled; set => trigger.enabled = value; }

        public virtual bool Open
        {
            // Reads the cached _anim, which is assigned in OnEnable, so Open works from OnEnable
            // onward.
            get => _anim.GetBool("_isOpen");
            set => _anim.SetBool("_isOpen", value);
        }

        /// <summary>
        /// Returns true by default. Subclasses may override it.
        /// </summary>
        public virtual bool ManualInteraction()
        {
            return true;
        }

        protected virtual void OnEnable()
        {
            (_anim, trigger) = this.GetComponents<Animator, Collider2D>();
            // Runs after the tuple assignment, because the Open setter needs _anim.
            Open = StartOpen;
            gameObject.layer = LayerMask.NameToLayer("PhysicsProps");
        }

        public virtual void TryUnlock()
        {
            anim.SetTrigger("_unlock");

            OnDoorOpen.Invoke();
        }

        public virtual void OnPlayerTeleportedHere(PlayerActor player)
        {
            OnPlayerTeleported.Invoke();
        }
    }
}
