/*
 * Behavior Designer action that moves a whole snake onto one point set beyond a target, on the
 * side away from the player. OnAwake caches the player from the battle mode and the owner's
 * SnakeNodeActor. OnStart computes the point, walks the node chain from the head or from the tail,
 * and stores the outcome in status. OnUpdate returns that status unchanged on every tick.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using NEON.Framework;
using NEON.Game;
using NEON.Game.GameModes;

namespace NEON.Behaviors
{
    [TaskCategory("NEON/Snake/")]
    public class SetSnakePosition : Action
    {
        public SharedVector3 TargetPoistion = Vector3.zero;
        public float FarAwayFromEdge;
        protected SnakeNodeActor SnakeNode;
        protected TaskStatus status;

        protected PlayerActor _player;

        public override void OnAwake()
        {
            _player = (Global.GameMode as BattleMode).Player;
            SnakeNode = Owner.GetComponent<SnakeNodeActor>();
        }

        public override void OnStart()
        {
            base.OnStart();

            Vector3 target = TargetPoistion.Value;

            if (SnakeNode == null)
            {
                status = TaskStatus.Failure;
                Debug.Log("Owner不是一个SnakeNodeActor!!!");
                return;
            }
            

            // A zero target is treated as unset, so the task fails without moving any node.
            if (target == Vector3.zero)
            {
                status = TaskStatus.Failure;
                return;
            }


            // The offset pushes the point past the target, away from the player. For example, with
            // the player at (0,0,0), the target at (10,0,0) and FarAwayFromEdge 2, unitDir is
            // (-1,0,0) and targetVal is (12,0,0).
            Vector3 unitDir = (_player.transform.position - target).normalized;
            Vector3 targetVal = target - unitDir * FarAwayFromEdge;

            // Only a head or a tail can start the walk, because each direction follows links one
            // way only; a middle node fails.
            if (SnakeNode.isHeadNode())
            {
                _SetSnakePositionFromHead(SnakeNode, targetVal);
            }
            else if (SnakeNode.isTailNode())
            {
                _SetSnakePositionFromTail(SnakeNode, targetVal);
            }
            else
            {
                status = TaskStatus.Failure;
                Debug.Log("Owner不是一个SnakeHead也不是TailNode!!");
                return;
            }

            status = TaskStatus.Success;
        }

        public override TaskStatus OnUpdate()
        {
            return status;
        }

        /// <summary>
        /// Recurses along NextNode, stacking every reached node on the same position and calling
        /// SetOutOfRoom on each; the recursion depth equals the chain length.
        /// </summary>
        protected virtual void _SetSnakePositionFromHead(SnakeNodeActor Snake, Vector3 Position)
        {
            Snake.transform.position = Position;
            Snake.SetOutOfRoom();
            if (Snake.NextNode != null)
            {
                _SetSnakePositionFromHead(Snake.NextNode, Position);
            }
        }

        /// <summary>
        /// Mirror of the head walk, following PrevNode back from the tail.
        /// </summary>
        protected virtual void _SetSnakePositionFromTail(SnakeNodeActor Snake, Vector3 Position)
        {
            Snake.transform.position = Position;
            Snake.SetOutOfRoom();
            if (Snake.PrevNode != null)
            {
                _SetSnakePositionFromTail(Snake.PrevNode, Position);
            }
        }
    }
}
