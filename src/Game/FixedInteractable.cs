/*
 * Each 2D trigger and collision callback is reduced to the other collider, resolved to a
 * PlayerActor by PlayerOf, and forwarded to the matching abstract hook only when a player is
 * found. Contacts with anything else are dropped silently. Subclasses supply the three hooks and
 * never see the raw callbacks.
 */
using UnityEngine;

namespace NEON.Game
{
    /// <summary>
    /// Turns trigger and collision contacts with the player (a PlayerActor on the other collider or
    /// on its rigidbody) into the touch, stay and exit hooks.
    /// </summary>
    public abstract class FixedInteractable : MonoBehaviour
    {
        protected abstract void OnPlayerTouchesThis(PlayerActor pa);

        protected abstract void OnPlayerStayInThis(PlayerActor pa);

        protected abstract void OnPlayerExitThis(PlayerActor pa);

        private void OnTriggerEnter2D(Collider2D other)
        {
            var pa = PlayerOf(other);
            if (pa)
            {
                OnPlayerTouchesThis(pa);
            }
        }

        private void OnTriggerStay2D(Collider2D other)
        {
            var pa = PlayerOf(other);
            if (pa)
            {
                OnPlayerStayInThis(pa);
            }
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            var pa = PlayerOf(other);
            if (pa)
            {
                OnPlayerExitThis(pa);
            }
        }

        /// <summary>
        /// Collisions reuse the trigger handlers, so solid and trigger contacts reach the same
        /// hooks.
        /// </summary>
        private void OnCollisionEnter2D(Collision2D collision)
        {
            OnTriggerEnter2D(collision.collider);
        }

        private void OnCollisionStay2D(Collision2D collision)
        {
            OnTriggerStay2D(collision.collider);
        }

        private void OnCollisionExit2D(Collision2D collision)
        {
            OnTriggerExit2D(collision.collider);
        }

        /// <summary>
        /// A null collider gives null. The collider's own PlayerActor wins; otherwise the one on
        /// its attached rigidbody's object, so a child collider of the player's body still counts;
        /// otherwise null.
        /// </summary>
        internal static PlayerActor PlayerOf(Collider2D other)
        {
            if (!other)
            {
                return null;
            }

            var pa = other.GetComponent<PlayerActor>();
            var body = other.attachedRigidbody;
            return pa ? pa : body ? body.GetComponent<PlayerActor>() : null;
        }
    }
}
