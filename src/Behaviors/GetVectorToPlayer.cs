/*
 * Action that stores the vector from this object to the battle mode's player in a shared Vector3,
 * computed once in OnStart; OnUpdate always reports Success.
 */
using BehaviorDesigner.Runtime.Tasks;
using NEON.Game;
using NEON.Game.GameModes;
using NEON.Framework;
using UnityEngine;
using NEON.Behaviors;

#pragma warning disable 1591

namespace NEON.Behaviors
{
	public class GetVectorToPlayer : BehaviorDesigner.Runtime.Tasks.Action
	{
		private TaskStatus status = TaskStatus.Running;

		protected NPActor monster => transform.GetComponent<NPActor>();

		public bool FlipWhenFacingLeft = true;
		public bool RestrictedToLeftRight;
		public bool RevertDirection;

		public BehaviorDesigner.Runtime.SharedVector3 StoreValue;

		public override void OnStart()
		{
			status = TaskStatus.Success;

			Vector3 vectorFromMon2Player = (Global.GameMode as BattleMode).Player.transform.position - transform.position;
			// Mirroring x on a left-facing actor makes x mean ahead or behind: a player 3 units to
			// its left gives x = 3.
			if(FlipWhenFacingLeft && !monster.isFacingRight)
			{
				vectorFromMon2Player.x = -vectorFromMon2Player.x;
			}
			if (RestrictedToLeftRight)
			{
				vectorFromMon2Player.y = 0;
			}
			// Negation runs last, so (4, 2) facing right with RestrictedToLeftRight set yields
			// (-4, 0).
			if(RevertDirection)
			{
				vectorFromMon2Player = -vectorFromMon2Player;
			}

			StoreValue.SetValue(vectorFromMon2Player);
		}

		public override TaskStatus OnUpdate()
		{
			return status;
		}
	}
} // namespace Behaviors
#pragma warning restore 1591
