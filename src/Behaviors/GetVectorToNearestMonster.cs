using System.Linq;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Game;
using NEON.Game.GameModes;
using NEON.Framework;
using UnityEngine;
using NEON.Behaviors;

#pragma warning disable 1591

namespace NEON.Behaviors
{
	/// <summary>
	/// Stores the vector from this monster to the nearest monster in the player's current room,
	/// recomputed on every update.
	/// </summary>
	public class GetVectorToNearestMonster : BehaviorDesigner.Runtime.Tasks.Action
	{
		private TaskStatus status = TaskStatus.Running;

		protected Actor monster => transform.GetComponent<Actor>();

		public bool FlipWhenFacingLeft = true;
		public bool RestrictedToLeftRight;
		public bool RevertDirection;

		public BehaviorDesigner.Runtime.SharedVector3 StoreValue;

		public override TaskStatus OnUpdate()
		{
			var room = (Global.GameMode as BattleMode).Player.CurrentRoom;
			var monsterPosition = transform.position;
			// With no active monsters the task fails before room.mons is ordered and queried.
			if (room.ActiveMonsterCount == 0 || room.mons.All(m => m == monster))
			{
				return TaskStatus.Failure;
			}
			
			// Ordering by squared distance picks the same nearest monster as true distance,
			// without a square root.
			// A monster listed in the room leaves itself out (and fails above when it is the only one).
			Vector3 vectorFromMon2Mon = room.mons.Where(m => m != monster).OrderBy(m => (monsterPosition - (m.transform.position)).sqrMagnitude).First().transform.position - monsterPosition;
			// Mirroring x for a left-facing monster makes positive x mean ahead; a monster 3 units
			// to its left gives x = 3.
			if(FlipWhenFacingLeft && !monster.isFacingRight)
            {
				vectorFromMon2Mon.x = -vectorFromMon2Mon.x;
			}
			if (RestrictedToLeftRight)
			{
				vectorFromMon2Mon.y = 0;
			}
			if (RevertDirection)
			{
				vectorFromMon2Mon = -vectorFromMon2Mon;
			}

			StoreValue.SetValue(vectorFromMon2Mon);
			return TaskStatus.Success;
		}
	}
} // namespace Behaviors
#pragma warning restore 1591
