/*
 * Action that walks the actor horizontally toward the battle mode's player each physics tick,
 * succeeding once within nearEnough and failing if airborne.
 */
using BehaviorDesigner.Runtime.Tasks;
using NEON.Game;
using NEON.Game.GameModes;
using NEON.Framework;
using UnityEngine;


#pragma warning disable 1591

namespace NEON.Behaviors
{
	public class GroundMoveToPlayer : WalkAction
	{
		public BehaviorDesigner.Runtime.SharedFloat nearEnough = 1.0f;

		protected PlayerActor player;

		public override void OnStart()
		{
			base.OnStart();
			player = (Global.GameMode as BattleMode).Player;
		}

		public override void OnFixedUpdate()
		{
			MovementUpdate();
		}

		protected override void MovementUpdate()
		{
			var pos = (player.transform.position - transform.position);
			// Distance is the full vector length, so a player right above within range also counts
			// as reached.
			if (pos.magnitude < nearEnough.Value)
			{
				status = TaskStatus.Success;
				return;
			}

			if (monsterActor.isOnAir)
			{
				status = TaskStatus.Failure;
				return;
			}
			// A pos.x of exactly 0 walks left.
			bool goRight = pos.x > 0;
			mover.SetDesiredVel(new Vector2(goRight ? MovementSpeed.Value : -MovementSpeed.Value, 0f));
		}
	}
} // namespace Behaviors
#pragma warning restore 1591
