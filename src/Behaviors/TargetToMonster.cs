/*
 * Action that sets the owner NPActor's target, in OnStart, to a monster from the player's current
 * room. It picks the monster nearest the owner when NearestMonster is set, and a random one
 * otherwise.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Framework;
using NEON.Game;
using NEON.Game.GameModes;

namespace NEON.Behaviors
{
	public class TargetToMonster : Action
	{
		public SharedBool NearestMonster = false;
		protected NPActor mon;
		protected PlayerActor player => (Global.GameMode as BattleMode).Player;
		protected TaskStatus status;

		public override void OnAwake()
		{
			mon = Owner.GetComponent<NPActor>();
			base.OnAwake();
		}

		public override void OnStart()
		{
			var currenRoom = player.CurrentRoom;
			var nearest = NearestMonster.Value ? currenRoom.GetNearestMonster(mon.transform.position, true) : currenRoom.GetRandomMonster();
			// When no monster is returned, the task fails and the existing target is left
			// unchanged.
			if (nearest == null)
			{
				status = TaskStatus.Failure;
				return;
			}
			mon.SetTarget(nearest.gameObject);
			status = TaskStatus.Success;
		}

		/// <summary>
		/// The outcome is fixed in OnStart, so the target is not re-picked while the task runs.
		/// </summary>
		public override TaskStatus OnUpdate()
		{
			return status;
		}
	}
}
