using UnityEngine;

namespace NEON.Game
{
    /// <summary>
    /// Body state of every character: facing, ground contact and its body collider.
    /// </summary>
    public class Actor : MonoBehaviour
    {
        /// <summary>
        /// The body collider; the first solid collider on this object when left empty.
        /// </summary>
        public Collider2D shape;

        /// <summary>
        /// How far below the shape ground still counts as touching.
        /// </summary>
        private const float GroundCheckDistance = 0.02f;

        private static readonly RaycastHit2D[] groundHits = new RaycastHit2D[8];

        /// <summary>
        /// The sign of localScale.x, so launchers that read lossyScale fire to the facing side.
        /// </summary>
        public bool isFacingRight
        {
            get => transform.localScale.x >= 0;
            set
            {
                var scale = transform.localScale;
                if (scale.x >= 0 != value)
                {
                    scale.x = -scale.x;
                    transform.localScale = scale;
                }
            }
        }

        /// <summary>
        /// The shape rests on a solid Ground or Platform collider and is not moving up.
        /// </summary>
        public bool isOnGround
        {
            get
            {
                var body = Shape;
                if (!body || !body.enabled || !body.gameObject.activeInHierarchy)
                {
                    return false;
                }

                var rb = body.attachedRigidbody;
                if (rb && rb.velocity.y > 0.01f)
                {
                    return false;
                }

                var groundMask = LayerMask.GetMask("Ground", "Platform");
                var count = body.Cast(Vector2.down, groundHits, GroundCheckDistance);
                for (var i = 0; i < count; i++)
                {
                    var hit = groundHits[i];
                    if (!hit.collider.isTrigger && ((1 << hit.collider.gameObject.layer) & groundMask) != 0 &&
                        hit.normal.y > 0.5f)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public bool isOnAir => !isOnGround;

        private Collider2D Shape
        {
            get
            {
                if (!shape)
                {
                    foreach (var c in GetComponents<Collider2D>())
                    {
                        if (!c.isTrigger)
                        {
                            shape = c;
                            break;
                        }
                    }
                }

                return shape;
            }
        }
    }
}
