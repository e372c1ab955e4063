/*
 * Conditional that succeeds when the owner's circle overlaps the mother ball's circle. The mother
 * ball comes from the tree's MotherBall variable or, when that is empty, from a named child of the
 * player's current room, which is then stored back into the variable.
 */
using UnityEngine;

namespace NEON.Behaviors
{
    public class TouchMotherBall : BehaviorDesigner.Runtime.Tasks.Conditional
    {
        protected Collider2D shape;
        protected CircleCollider2D MotherBallshape;

        private BehaviorDesigner.Runtime.BehaviorTree _BehaviorTree;

        private GameObject MontherBall;

        public override void OnAwake()
        {
            // The room is reached by casting the global game mode to BattleMode, so awake expects
            // that mode to be active.
            Game.RoomMB Room = ((Game.GameModes.BattleMode)Framework.Global.GameMode).Player.CurrentRoom;
            shape = Owner.GetComponent<Collider2D>();
            _BehaviorTree = Owner.GetComponent<BehaviorDesigner.Runtime.BehaviorTree>();
            if (_BehaviorTree.GetVariable("MotherBall").GetValue() != null)
                MontherBall = (GameObject)_BehaviorTree.GetVariable("MotherBall").GetValue();
            else
            {
                MontherBall = Room.transform.Find("Boss_MotherBal").gameObject;
                _BehaviorTree.GetVariable("MotherBall").SetValue(MontherBall);
            }
        }

        public override void OnStart()
        {
            if (MontherBall != null)
            {
                MotherBallshape = MontherBall.GetComponent<CircleCollider2D>();
            }

        }

        public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
        {
            if (MontherBall == null)
                return BehaviorDesigner.Runtime.Tasks.TaskStatus.Failure;

            // Same test as for child balls: touching means the centers are closer than the two
            // radii added, with radii and offsets left unscaled.
            float distance = MotherBallshape.radius + (shape as CircleCollider2D).radius;
            if (Vector2.Distance((Vector2)MotherBallshape.transform.position + MotherBallshape.offset, (Vector2)shape.transform.position + shape.offset) < distance)
            {
                return BehaviorDesigner.Runtime.Tasks.TaskStatus.Success;
            }

            return BehaviorDesigner.Runtime.Tasks.TaskStatus.Failure;
        }
    }
}
