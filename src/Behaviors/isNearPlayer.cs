/*
 * Conditional that compares the 3D distance between Owner and the BattleMode player against
 * nearEnough on every update. Setting NearEnoughIsSuccess to false swaps the outcome.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Framework;
using NEON.Game.GameModes;
using UnityEngine;

namespace NEON.Behaviors
{
	public class isNearPlayer : Conditional
	{
		public SharedFloat nearEnough = 1;
		public SharedBool NearEnoughIsSuccess = true;

		TaskStatus status = TaskStatus.Failure;

		public override TaskStatus OnUpdate()
		{
			// The game mode must be a BattleMode, because the as-cast result is used without a
			// check.
			var d = (Global.GameMode as BattleMode).Player.transform.position - Owner.transform.position;
			// The test is strict, so with nearEnough 1 a player exactly 1 unit away counts as not
			// near.
			status = d.magnitude < nearEnough.Value ? TaskStatus.Success : TaskStatus.Failure;
			if (!NearEnoughIsSuccess.Value)
			{
				status = status == TaskStatus.Success ? TaskStatus.Failure : TaskStatus.Success;
			}
			return status;
		}
	}
}
