/*
 * Runs a monster's death. It plays the death trigger, stops the body and reports the kill to the
 * player state. A coroutine then waits stayTime, spawns a pooled explosion, destroys the owner and
 * plays an impact sound. The task reports Running forever, so the tree stays here while cleanup
 * finishes.
 */
using System.Collections;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using FMODUnity;
using NEON.Framework;
using NEON.Game;
using NEON.Game.Managers;
using UnityEngine;

namespace NEON.Behaviors
{
    public class Die : Action
    {
        protected int ExplodePrefabId;
        protected NEONPlayerState ps => Global.PlayerState as NEONPlayerState;
        public SharedFloat stayTime = 0.1f;
        public SharedString triggerString = "_isDead";

        public override void OnAwake()
        {
            base.OnAwake();

            // The explosion id is chosen once in OnAwake. A HitPoints with EnableChangeId supplies
            // its own id; otherwise the fixed default is used.
            var hp = Owner.GetComponent<HitPoints>();
            if (hp != null && hp.EnableChangeId)
            {
                ExplodePrefabId = hp.ExplodePrefabId;
            }
            else
            {
                ExplodePrefabId = 21;
            }
        }

        public override void OnStart()
        {
            base.OnStart();
            Owner.GetComponentInChildren<Animator>().SetTrigger(triggerString.Value);
            Owner.GetComponent<Rigidbody2D>().velocity = Vector2.zero;

            var monster = Owner.GetComponent<MonsterActor>();
            var hp = Owner.GetComponent<HitPoints>();
            // Reports the kill with the monster and HitPoints components. Both come from
            // GetComponent, so either can be null if the owner lacks it.
            ps.MonsterKilled(monster,hp);

            StartCoroutine(cleanup());
            Tracking.SendEvent("Monster Killed", null);
        }


        IEnumerator cleanup()
        {
            // A stayTime of 0 or less skips the wait, so the explosion spawns on the first
            // coroutine step.
            if (stayTime.Value > 0)
                yield return new WaitForSeconds(stayTime.Value);
            Global.GetService<PoolsManager>().Spawn(ExplodePrefabId, transform.position, true);
            Object.Destroy(Owner.gameObject);
            // transform.position is still readable here because Unity's Object.Destroy takes
            // effect at the end of the frame.
            RuntimeManager.PlayOneShot("event:/SFX/Object/Sfx_object_impact_flesh_small_explosion",  transform.position);
        }


        public override TaskStatus OnUpdate()
        {
            return TaskStatus.Running;
        }
    }
}
