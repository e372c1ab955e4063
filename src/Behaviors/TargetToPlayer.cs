/*
 * Action that, in OnStart, points the owner NPActor's target at the BattleMode player and then
 * always reports Success. It needs an NPActor on the owner and a BattleMode as the game mode.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Framework;
using NEON.Game;
using NEON.Game.GameModes;

namespace NEON.Behaviors
{
	public class TargetToPlayer : Action
	{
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
			mon.SetTarget(player.gameObject);
			status = TaskStatus.Success;
		}

		public override TaskStatus OnUpdate()
		{
			return status;
		}
	}
}
