/*
 * Periodically paralyzes the MonsterActor above this object. A coroutine disables the actor's
 * behaviour tree, animator and mover and zeroes its body's velocity for StunTime seconds, then
 * restores them and waits out the rest of Interval. The stunned flag records whether the host is
 * currently frozen, so that OnDisable can restore it.
 */
using BehaviorDesigner.Runtime;
using UnityEngine;

namespace NEON.Game.Elements
{
    public class ParalyzeHost : MonoBehaviour
    {
        private MonsterActor host;
        public float Interval;
        public ParticleSystem playParticleOnStun;
        public float StunTime;
        public Color StunColor = new Color(1f, 0.89f, 0f);
        private bool stunned;

        private void OnEnable()
        {
            host = GetComponentInParent<MonsterActor>();
            // One cycle lasts Interval seconds in total. Example: Interval 5 and StunTime 2 give 2
            // s stunned, then 3 s free.
            StartCoroutine(StunRoutine(new WaitForSeconds(Interval - StunTime), new WaitForSeconds(StunTime)));
        }

        private void OnDisable()
        {
            // Removed or deactivated mid-stun, the routine stops before it frees the host, so it is
            // freed here.
            if (!stunned)
                return;
            stunned = false;
            var (mover, bt) = host.GetComponents<Mover, BehaviorTree>();
            bt.enabled = true;
            host.GetComponentInChildren<Animator>().enabled = true;
            mover.enabled = true;
        }

        System.Collections.IEnumerator StunRoutine(WaitForSeconds wait, WaitForSeconds stunWait)
        {
            while (true)
            {
                var (mover, bt, body) = host.GetComponents<Mover, BehaviorTree, Rigidbody2D>();
                var anim = host.GetComponentInChildren<Animator>();
                bt.enabled = false;
                anim.enabled = false;
                mover.enabled = false;
                stunned = true;
                // Disabling the mover does not stop the Rigidbody2D, so its existing velocity is
                // zeroed to halt it in place.
                body.velocity = Vector2.zero;
                if (playParticleOnStun)
                    playParticleOnStun.Play();
                yield return stunWait;
                stunned = false;
                bt.enabled = true;
                anim.enabled = true;
                mover.enabled = true;
                yield return wait;
            }
        }
    }
}
