/*
 * Conditional that succeeds while the NPActor on the task's object has a non-null Target. It fails
 * when there is no NPActor or no target.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Framework;
using NEON.Game;

namespace NEON.Behaviors
{
	public class IsActorHaveTarget : Conditional
	{
		NPActor act;

		public override void OnAwake()
		{
			act = this.GetComponent<NPActor>();
		}

		public override TaskStatus OnUpdate()
		{
			if (act == null)
			{
				return TaskStatus.Failure;
			}
			if (act.Target != null)
			{
				return TaskStatus.Success;
			}
			return TaskStatus.Failure;
		}
	}
}
