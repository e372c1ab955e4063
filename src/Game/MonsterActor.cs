/*
 * Caches the monster's HitPoints on Awake, then on each physics step hides its shown attack sign
 * once the monster has left the ground and landed again.
 */
using UnityEngine;

namespace NEON.Game
{
    public class MonsterActor : NPActor
    {
        public GameObject AttackSign;
        public bool isTrackable = true;
        public bool IgnorLoot;

        protected HitPoints hp;
        private bool signLeftGround;

        protected virtual void Awake()
        {
            hp = GetComponent<HitPoints>();
        }

        /// <summary>
        /// The attack sign shown before a jump attack is hidden when the monster lands again.
        /// </summary>
        protected virtual void FixedUpdate()
        {
            if (!AttackSign || !AttackSign.activeSelf)
            {
                // With no sign shown, the take-off flag resets, so a newly shown sign waits for a
                // fresh jump.
                signLeftGround = false;
            }
            else if (isOnAir)
            {
                signLeftGround = true;
            }
            else if (signLeftGround)
            {
                AttackSign.SetActive(false);
                signLeftGround = false;
            }
        }
    }
}
