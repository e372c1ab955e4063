/*
 * Conditional that compares the 3D distance between Owner and actor against nearEnough on every
 * update. Setting NearEnoughIsSuccess to false swaps Success and Failure.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Game;
using UnityEngine;

namespace NEON.Behaviors
{
	public class isNearActor : Conditional
	{
		public SharedActor actor;
		public SharedFloat nearEnough = 1;
		public SharedBool NearEnoughIsSuccess = true;

		TaskStatus status = TaskStatus.Failure;

		public override TaskStatus OnUpdate()
		{
			var d = actor.Value.transform.position - Owner.transform.position;
			// The test is strict less-than: a distance of exactly 1 with nearEnough 1 is Failure,
			// which becomes Success if inverted.
			status = d.magnitude < nearEnough.Value ? TaskStatus.Success : TaskStatus.Failure;
			if (!NearEnoughIsSuccess.Value)
			{
				status = status == TaskStatus.Success ? TaskStatus.Failure : TaskStatus.Success;
			}
			return status;
		}
	}
}
