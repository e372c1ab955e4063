using BehaviorDesigner.Runtime;
using UnityEngine;

namespace NEON.Game.Elements
{
    /// <summary>
    /// Repeatedly stuns the parent MonsterActor for StunTime, then frees it for Interval -
    /// StunTime. E.g. Interval 5 and StunTime 1 give 1 second stunned and 4 seconds free. The first
    /// stun starts on enable.
    /// </summary>
    public class ParalyzeHost : MonoBehaviour
    {
        private MonsterActor host;
        public float Interval;
        public ParticleSystem playParticleOnStun;
        public float StunTime;
        public Color StunColor = new Color(1f, 0.89f, 0f);

        private void OnEnable()
        {
            host = GetComponentInParent<MonsterActor>();
            StartCoroutine(StunRoutine(new WaitForSeconds(Interval - StunTime), new WaitForSeconds(StunTime)));
        }

        System.Collections.IEnumerator StunRoutine(WaitForSeconds wait, WaitForSeconds stunWait)
        {
            while (true)
            {
                // Components are looked up again on every cycle.
                var (mover, bt, body) = host.GetComponents<Mover, BehaviorTree, Rigidbody2D>();
                var anim = host.GetComponentInChildren<Animator>();
                bt.enabled = false;
                anim.enabled = false;
                mover.enabled = false;
                // Velocity is zeroed once at stun start, so the body is not held still afterwards.
                body.velocity = Vector2.zero;
                if (playParticleOnStun)
                    playParticleOnStun.Play();
                yield return stunWait;
                bt.enabled = true;
                anim.enabled = true;
                mover.enabled = true;
                yield return wait;
            }
        }
    }
}
