/*
 * Conditional that succeeds when the player's x is strictly greater than this object's x; equal x
 * fails, as does any position to the left.
 */
using BehaviorDesigner.Runtime.Tasks;
using NEON.Game;
using NEON.Game.GameModes;
using NEON.Framework;
using UnityEngine;


#pragma warning disable 1591

namespace NEON.Behaviors
{
	public class IsPlayerRightSide : BehaviorDesigner.Runtime.Tasks.Conditional
	{
		public override TaskStatus OnUpdate()
		{
			if ((Global.GameMode as BattleMode).Player.transform.position.x > transform.position.x) { return TaskStatus.Success; }
			else { return TaskStatus.Failure; }
		}
	}
} // namespace Behaviors
#pragma warning restore 1591
