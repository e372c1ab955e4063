/*
 * Bounce pad that launches a player who lands on it from above while falling. It plays an
 * animation and a sound, then ignores further contacts for cooldown seconds. Staying on the pad is
 * handled like a fresh touch.
 */
using NEON.Game;
using NEON.Framework;
using UnityEngine;
using System.Collections;
using FMODUnity;

namespace NEON.Game
{
    public class JumpSpring : FixedInteractable
    {
        public Vector2 BounceVelocity;
        private bool isOnCooldown = false;
        private SpriteRenderer sr;

        public float cooldown = 0.5f;
        void Awake()
        {
            sr = GetComponent<SpriteRenderer>();
        }
        protected override void OnPlayerStayInThis(PlayerActor pa)
        {
             OnPlayerTouchesThis(pa); 
        }

        float yOffset = 0f;
        protected override void OnPlayerExitThis(PlayerActor pa)
        {
            return;
        }
        protected override void OnPlayerTouchesThis(PlayerActor pa)
        {
            // Holding down-jump passes through the spring without a bounce.
            if (pa.input.downJump)
            {
                return;
            }

            if (!isOnCooldown)
            {
                yOffset = (pa.transform.position - transform.position).y;
                // Bounces only while falling (velocity.y below zero) and with the player at or
                // above the spring's origin.
                if (pa.rb.velocity.y >= 0 || yOffset < 0)
                {
                    return;
                }

                // Keeps horizontal speed and adds 1.5 minus the height offset. For example,
                // BounceVelocity (0, 12), offset 0.5 and vx 3 give (3, 13).
                pa.rb.velocity = BounceVelocity + new Vector2(pa.rb.velocity.x, 1.5f - yOffset);
                pa.jumping = false;
                GetComponent<Animator>().SetTrigger("_on");
                StartCoroutine(Cooldown());
                RuntimeManager.PlayOneShot("event:/SFX/Scene/Sfx_scene_jumper_active", default);
            }
        }

        IEnumerator Cooldown()
        {
            isOnCooldown = true;
            yield return new WaitForSeconds(cooldown);
            isOnCooldown = false;
        }
    }
}
