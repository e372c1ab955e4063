/*
 * Conditional that compares the health fraction of the HitPoints on the owner or its children
 * against Percent, in the direction chosen by Operator. The component is looked up once in
 * OnAwake.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Framework;
using NEON.Game;

namespace NEON.Behaviors
{
    [TaskDescription("Checks the health of an object against a value (0.0 to 1.0). Returns success if the CompareOperator is" +
                     " equal to Value. Uses the Hitpoints Component for logic.")]
    public class CheckHP : Conditional
    {
        public enum CompareOperator
        {
            /// 小于
            LessThan,
            /// 大于
            MoreThan
        }

        public float Percent = 0.5f;
        protected HitPoints HP;
        public CompareOperator Operator;
        protected TaskStatus status = TaskStatus.Running;
        private float hpPercent;

        public override void OnAwake()
        {
            base.OnAwake();

            HP = Owner.GetComponentInChildren<HitPoints>();
        }

        public override TaskStatus OnUpdate()
        {
            // If OnAwake found no HitPoints, every update fails.
            if (!HP)
            {
                return TaskStatus.Failure;
            }

            hpPercent = HP.GetHPPercent();

            // Both tests are strict, so a fraction exactly equal to Percent fails under either
            // operator. With Percent 0.5 and a fraction of 0.3, LessThan succeeds and MoreThan
            // fails.
            if ((hpPercent > Percent && Operator == CompareOperator.MoreThan) ||
                (hpPercent < Percent && Operator == CompareOperator.LessThan))
            {
                return TaskStatus.Success;
            }

            return TaskStatus.Failure;
        }
    }
}
