/*
 * Runs a jump attack as a coroutine of stages. It waits for the mover to be grounded, plays the
 * wind-up animation scaled to the remaining pre-attack time, launches through Attack, confirms the
 * mover left the ground, and then waits for the apex and the landing with their animator triggers.
 * Finally it brakes and waits FinishTimer. CurrentSequence records the stage reached. If the mover
 * is not grounded in time, or does not leave the ground within 60 frames, the fallback state plays
 * and the task fails; a conditional abort resets the triggers and stops the coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Game;
using UnityEngine;
using NEON.Framework;

namespace NEON.Behaviors
{
    public class JumpAttack : AttackAction
    {
        /// <summary>
        /// The x value becomes the mover's horizontal desired velocity, and the y value is the jump
        /// speed passed to Jump.
        /// </summary>
        public SharedVector3 JumpSpeed = new Vector3(0, 120, 0);
        /// <summary>
        /// The x value becomes the mover's horizontal acceleration, and the y value is the second
        /// argument to Jump.
        /// </summary>
        public Vector2 JumpAcc;
        
        public SharedString fallingAnimatorKey = "_beginFall";
        public SharedString LandingAnimatorKey = "_land";

        public SharedFloat MaxXSpeed = 20;

        protected Mover mover;

        public string CurrentSequence;
        public string FallBackAnimatorState= "ball_idle";

        private IEnumerator routine;

        [FMODUnity.EventRef]
        public string soundEvent;

        /// <summary>
        /// Seconds to wait for ground contact; any time spent here is taken off the wind-up.
        /// </summary>
        public SharedFloat waitTimeForOnGroundBeforeStart;

        public override void OnAwake()
        {
            base.OnAwake();

            mover = transform.GetComponent<Mover>();
        }

        public override void OnStart()
        {
            status = TaskStatus.Running;
            Debug.Log("Jump Routine Start!!!!!!!!!!!!!!!!!!");
            // The enumerator is kept so OnConditionalAbort can stop this exact coroutine.
            routine = JumpRoutine();
            this.StartCoroutine(routine);

            mover.MaxSpeed = MaxXSpeed.Value;
        }
        
        protected override void Attack(int i = 0)
        {
            if (!soundEvent.IsNullOrEmpty())
            {
                FMODUnity.RuntimeManager.PlayOneShot(soundEvent, this.transform.position);
            }
            
            
            var JumpVelocity = new Vector2(JumpSpeed.Value.x,0);
            
            mover.DesiredVel = JumpVelocity;
            mover.MoveAcc = JumpAcc.x;

            mover.Jump(JumpSpeed.Value.y,JumpAcc.y);
        }

        private void ResetTriggers()
        {
            // Empty keys are skipped so that ResetTrigger is never called with a blank name.
            if(!TriggerKeyAttack.IsNullOrEmpty())anim.ResetTrigger(TriggerKeyAttack);
            if(!fallingAnimatorKey.Value.IsNullOrEmpty())anim.ResetTrigger(fallingAnimatorKey.Value);
            if(!LandingAnimatorKey.Value.IsNullOrEmpty())anim.ResetTrigger(LandingAnimatorKey.Value);
        }

        public override void OnConditionalAbort()
        {
            base.OnConditionalAbort(); 
            
            ResetTriggers();
            this.StopCoroutine(routine);
        }
        
        IEnumerator JumpRoutine()
        {
            float fallingTimer = 0;
            
            while (!mover.IsOnGround && fallingTimer < waitTimeForOnGroundBeforeStart.Value)
            {
                CurrentSequence = "(1) Waiting to be on ground";
                fallingTimer += Time.deltaTime;
                yield return null;
            }

            if (!mover.IsOnGround)
            {
                anim.Play(FallBackAnimatorState);
                yield return FinishTimer();
                ResetTriggers();
                status = TaskStatus.Failure;
                yield break;
            }
            
                
            //起跳前的动画播放中
            var preAttackTime = PreAttackTime.Value;
            // Example: PreAttackTime 1 after 0.3 s of waiting leaves 0.7 s, so the wind-up speed
            // below becomes 1/0.7, about 1.43.
            preAttackTime -= fallingTimer;

            if (preAttackTime <= 0)
            {
                // With the wind-up time already used up, a huge speed makes the animation finish
                // almost at once.
                anim.SetFloat(TriggerKeyPreAttack,99999);
            }
            else
            {
                anim.SetFloat(TriggerKeyPreAttack,1/preAttackTime);
            }
            
            ResetTriggers();

            
            anim.SetTrigger(TriggerKeyAttack);
            anim.SetInteger(TriggerKeyAttackType,AttackType.Value);

            if (monster is MonsterActor actor && actor.AttackSign)
            {
                actor.AttackSign.SetActive(true);
            }
            CurrentSequence = "(2) waiting for preAttack animation to complete";
            
            yield return new WaitForSeconds(preAttackTime);
            
            //交给程序去算具体的跳跃组合
            Attack();
            
            // Assumed failed until the mover is seen off the ground within the 60-frame window.
            var isAttackFailed = true;
            //等待 60 帧，等待怪兽离开碰撞体
            for(var i = 0;i<60;i++)
            {
                if (!mover.IsOnGround)
                {
                    isAttackFailed = false;
                    break;
                }
                
                CurrentSequence = "(3) waiting to jump off the ground";
                yield return null;
            }

            if (isAttackFailed)
            {
                anim.Play(FallBackAnimatorState);
                yield return FinishTimer();
                ResetTriggers();
                status = TaskStatus.Failure;
                yield break;
            }
            
            //下落了？
            while (mover.rb.velocity.y > 0)
            {
                // The loop keeps yielding while the vertical velocity is above zero, so the fall
                // trigger fires at the apex.
                CurrentSequence = "(4) waiting to start falling";
                yield return null;
            }
            
            if (!fallingAnimatorKey.Value.IsNullOrEmpty())
            {
                ResetTriggers();
                anim.SetTrigger(fallingAnimatorKey.Value);
            }
            
            while (!mover.IsOnGround)
            {
                CurrentSequence = "(5) waiting to land";
                yield return null;
            }
            
            //可能会立刻播动画
            if (!LandingAnimatorKey.Value.IsNullOrEmpty())
            {
                ResetTriggers();
                anim.SetTrigger(LandingAnimatorKey.Value);
            }

            // Brakes hard after landing: zero desired velocity with acceleration 1000.
            mover.DesiredVel = Vector2.zero;
            mover.MoveAcc = 1000;
            
            //额外等一点时间，赋予怪兽恢复姿势的时间
            yield return FinishTimer();

            ResetTriggers();

            status = TaskStatus.Success;
        }
    }
}
